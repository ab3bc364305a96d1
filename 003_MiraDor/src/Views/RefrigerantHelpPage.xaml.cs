/*
 * Shows help for one model type detail. The constructor stores that detail and this page on the
 * shared view model and binds to it, and LoadData runs each time the page appears.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MiraDor.Model;

namespace MiraDor.Views
{
    public partial class RefrigerantHelpPage : ContentPage
    {
        
		public RefrigerantHelpPage(ModelTypeDetails modelTypeDetail)
		{
			NavigationPage.SetHasNavigationBar(this, false);
			InitializeComponent();
            App.Locator.RefrigerantHelp.SelectedModelDetail = modelTypeDetail;

            App.Locator.RefrigerantHelp.Page = this;
            BindingContext = App.Locator.RefrigerantHelp;

          
        }
		
        protected override async void OnAppearing()
        {
            await App.Locator.RefrigerantHelp.LoadData();
        }
    }
}
