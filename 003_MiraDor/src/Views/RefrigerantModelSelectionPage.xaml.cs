/*
 * Forwards the chosen model type detail to the RefrigerantModelSelection view model before binding
 * to it. It then awaits that view model's LoadData each time the page becomes visible.
 */
using MiraDor.Model;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiraDor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RefrigerantModelSelectionPage : ContentPage
    {
        public RefrigerantModelSelectionPage(ModelTypeDetails modelTypeDetail)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();

            App.Locator.RefrigerantModelSelection.SelectedModelDetail = modelTypeDetail;
            BindingContext = App.Locator.RefrigerantModelSelection;
        }

        protected async override void OnAppearing()
        {
            await App.Locator.RefrigerantModelSelection.LoadData();
        }
    }
}
