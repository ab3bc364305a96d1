/*
 * Gives the selected model to the RefrigerantVRFIndoorUnits view model and binds the page to it.
 * Data loads on each appearance, and the view model revalidates after every entry edit.
 */
using MiraDor.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiraDor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RefrigerantVRFIndoorUnitsPage : ContentPage
    {
        public RefrigerantVRFIndoorUnitsPage(Models model)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();

            App.Locator.RefrigerantVRFIndoorUnits.SelectedModel = model;
            BindingContext = App.Locator.RefrigerantVRFIndoorUnits;
        }

        protected async override void OnAppearing()
        {
            App.Locator.RefrigerantVRFIndoorUnits.LoadData();
        }

        private void Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            App.Locator.RefrigerantVRFIndoorUnits.ValidateData();
        }

        /// <summary>
        /// Clears the selection as soon as it is made, so no row stays highlighted and tapping the
        /// same row raises the event again; the follow-up event carries a null item and setting
        /// null again changes nothing.
        /// </summary>
        private void LvModels_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            (sender as ListView).SelectedItem = null;
        }
    }
}
