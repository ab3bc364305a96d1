/*
 * Passes the list of error code IDs to the ErrorDescription view model, binds the page to it and
 * calls its LoadData each time the page appears.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiraDor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ErrorDescriptionPage : ContentPage
    {
        public ErrorDescriptionPage(List<int> errorCodeIDList)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();

            App.Locator.ErrorDescription.ErrorCodeIDList = errorCodeIDList;
            BindingContext = App.Locator.ErrorDescription;
        }

        protected override void OnAppearing()
        {
            App.Locator.ErrorDescription.LoadData();
        }
    }
}
