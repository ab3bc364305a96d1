/*
 * Registers the page as the MainMenu view model's Page and binds to it. The local language text is
 * rebound each time the page appears.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiraDor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainMenuPage : ContentPage
    {
        public MainMenuPage ()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent ();
            App.Locator.MainMenu.Page = this;
            BindingContext = App.Locator.MainMenu;
        }

        protected async override void OnAppearing()
        {
            await App.Locator.MainMenu.BindLocalLanguage();
        }

        /// <summary>
        /// Returning true consumes the hardware back press, so back never leaves the menu.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }
    }
}
