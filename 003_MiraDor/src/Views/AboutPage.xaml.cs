/*
 * Binds the page to the locator's About view model, hands that model this page, and sets its
 * language each time the page appears.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiraDor.Views
{
    public partial class AboutPage : ContentPage
    {
		public AboutPage()
		{
			NavigationPage.SetHasNavigationBar(this, false);
			InitializeComponent();
			App.Locator.About.Page = this;
			BindingContext = App.Locator.About;
        }

        protected override async void OnAppearing()
        {
            await App.Locator.About.SetLanguage();
        }
    }
}
