/*
 * Hands the chosen model detail to the EnterCodes view model from App.Locator and binds the page
 * to it. The view model's LoadData is awaited each time the page appears, and its search handler
 * reruns on every text change.
 */
using MiraDor.Model;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiraDor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EnterCodesPage : ContentPage
    {
        public EnterCodesPage (ModelTypeDetails modelTypeDetail) 
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent ();

            // Set before BindingContext so the bindings see the selected model when they are first
            // evaluated.
            App.Locator.EnterCodes.SelectedModelDetail = modelTypeDetail;
            BindingContext = App.Locator.EnterCodes;
        }

        protected async override void OnAppearing()
        {
            await App.Locator.EnterCodes.LoadData();
        }

        public async void OnTextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
        {
            App.Locator.EnterCodes.OnSearchCommandHandler();
        }
    }
}
