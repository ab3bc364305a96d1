/*
 * Passes the calculation data to the RefrigerantVRFInput view model and binds the page to it. It
 * awaits LoadData on each appearance and calls ValidateData whenever an entry's text changes.
 */
using MiraDor.Portable.Model;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiraDor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RefrigerantVRFInputPage : ContentPage
    {
        public RefrigerantVRFInputPage(ModelCalculationDTO modelCalculationData)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();

            App.Locator.RefrigerantVRFInput.ModelCalculationData = modelCalculationData;
            BindingContext = App.Locator.RefrigerantVRFInput;
        }

        protected async override void OnAppearing()
        {
            await App.Locator.RefrigerantVRFInput.LoadData();
        }

        /// <summary>
        /// Validation runs on every keystroke, so the view model also sees partial input while it
        /// is being typed.
        /// </summary>
        private void Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            App.Locator.RefrigerantVRFInput.ValidateData();
        }

        /// <summary>
        /// Resets the selection so list rows do not stay highlighted.
        /// </summary>
        private void LvModels_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            (sender as ListView).SelectedItem = null;
        }
    }
}
