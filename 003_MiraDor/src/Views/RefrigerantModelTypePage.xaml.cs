/*
 * Hides the navigation bar, registers this page as the RefrigerantModelType view model's Page,
 * binds to it and reloads its data on each appearance.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiraDor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RefrigerantModelTypePage : ContentPage
    {
        public RefrigerantModelTypePage ()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent ();
            App.Locator.RefrigerantModelType.Page = this;
            BindingContext = App.Locator.RefrigerantModelType;
        }

        protected async override void OnAppearing()
        {
            await App.Locator.RefrigerantModelType.LoadData();
        }
    }
}
