/*
 * Hides the navigation bar, gives the ModelTypes view model this page as its Page, binds to it and
 * reloads its data on every appearance.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiraDor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ModelTypesPage : ContentPage
    {
        public ModelTypesPage ()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent ();
            App.Locator.ModelTypes.Page = this;
            BindingContext = App.Locator.ModelTypes;
		}

        protected async override void OnAppearing()
        {
            await App.Locator.ModelTypes.LoadData();
        }
    }
}
