/*
 * Hides the navigation bar, registers the page on the shared Settings view model and binds to it.
 * Each download-data toggle is forwarded to SwitchToggled, and the view model's data is reloaded
 * every time the page appears.
 */
using MiraDor.Helpers;
using MiraDor.ViewModels;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiraDor.Views
{
    [XamlCompilation(XamlCompilationOptions.Skip)]
    public partial class SettingsPage : ContentPage
    {
        public SettingsPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            this.InitializeComponent();
            App.Locator.Settings.Page = this;
            BindingContext = App.Locator.Settings;
            // Subscribed only after InitializeComponent, which creates the switch.
            switchDownloadData.Toggled += SwitchDownloadData_Toggled;
        }

        private async void SwitchDownloadData_Toggled(object sender, ToggledEventArgs e)
        {
            await App.Locator.Settings.SwitchToggled();
        }

        protected async override void OnAppearing()
        {
            await App.Locator.Settings.LoadData();
        }
    }
}
