/*
 * Page for the terms and conditions that registers itself with the shared TermsAndConditions view
 * model, binds to it, and has it load localized text on every appearance.
 */
using MiraDor.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiraDor.Views
{
	public partial class TermsAndConditionsPage : ContentPage
	{
        public TermsAndConditionsPage ()
		{
		    NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            App.Locator.TermsAndConditions.Page = this;
            BindingContext = App.Locator.TermsAndConditions;
        }

        protected override async void OnAppearing()
        {
            await App.Locator.TermsAndConditions.BindLocalLanguage();

        }
	}
}
