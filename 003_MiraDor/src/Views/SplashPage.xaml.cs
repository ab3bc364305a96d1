/*
 * Passes the requested sync type to the shared Splash view model before binding, starts
 * application initialization each time the page appears, and blocks the back button.
 */
using MiraDor.Repository;
using MiraDor.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiraDor.Views
{
    [XamlCompilation(XamlCompilationOptions.Skip)]
    public partial class SplashPage : ContentPage
    {
        public SplashPage(SplashViewModel.SyncType currentSyncType)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            this.InitializeComponent();
            App.Locator.Splash.CurrentSyncType = currentSyncType;
            BindingContext = App.Locator.Splash;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await App.Locator.Splash.InitializeApplication();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the press as handled, so back cannot leave the page.
            return true;
        }       
                
    }
}
