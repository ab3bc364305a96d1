/*
 * Builds the app's start-up state: it registers every page key with its page and view-model types
 * in one navigation service, publishes that service through the MvvmLight SimpleIoc container, and
 * starts the app on a splash page wrapped in a NavigationPage. The order matters: pages are
 * configured first, then the service is registered, then it is initialized with the root page, and
 * only then is that page shown. A lazily created Locator is exposed statically, and two private
 * helpers test stored login settings.
 */
using System;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using MiraDor.Helpers;
using MiraDor.Interfaces;
using MiraDor.ViewModels;
using MiraDor.Views;
using Xamarin.Forms;

namespace MiraDor
{
    public partial class App : Application
    {
        public static int AppLanguageID { get; set; }

        /// <summary>
        /// Backing field for Locator; it stays null until the property is first read.
        /// </summary>
        private static Locator _locator;
        /// <summary>
        /// The null-coalescing assignment builds the Locator on first access and returns the same
        /// instance on every later access.
        /// </summary>
        public static Locator Locator => _locator ?? (_locator = new Locator());

        public App()
        {
            InitializeComponent();

            // One service instance holds all the page mappings; the container factory below hands
            // out this same object.
            var nav = new NavigationService();
            // Each entry ties a string key (the page class name via nameof) to the page type and
            // its view-model type. Every entry in this list uses the same flags: ReinitOnBack
            // false and ReinitOnNavigateTo true. A page that is missing here has no key entry in
            // this service.
            nav.Configure(nameof(MainMenuPage), new PageInfo { PageKey = nameof(MainMenuPage), PageType = typeof(MainMenuPage), VMType = typeof(MainMenuViewModel), ReinitOnBack = false, ReinitOnNavigateTo = true });
            nav.Configure(nameof(ModelTypesPage), new PageInfo { PageKey = nameof(ModelTypesPage), PageType = typeof(ModelTypesPage), VMType = typeof(ModelTypesViewModel), ReinitOnBack = false, ReinitOnNavigateTo = true });
            nav.Configure(nameof(PCBTypesPage), new PageInfo { PageKey = nameof(PCBTypesPage), PageType = typeof(PCBTypesPage), VMType = typeof(PCBTypesViewModel), ReinitOnBack = false, ReinitOnNavigateTo = true });
            nav.Configure(nameof(EnterCodesPage), new PageInfo { PageKey = nameof(EnterCodesPage), PageType = typeof(EnterCodesPage), VMType = typeof(EnterCodesViewModel), ReinitOnBack = false, ReinitOnNavigateTo = true });
            nav.Configure(nameof(ErrorDescriptionPage), new PageInfo { PageKey = nameof(ErrorDescriptionPage), PageType = typeof(ErrorDescriptionPage), VMType = typeof(ErrorDescriptionViewModel), ReinitOnBack = false, ReinitOnNavigateTo = true });
            nav.Configure(nameof(ErrorCodeIdentificationPage), new PageInfo { PageKey = nameof(ErrorCodeIdentificationPage), PageType = typeof(ErrorCodeIdentificationPage), VMType = typeof(ErrorCodeIdentificationViewModel), ReinitOnBack = false, ReinitOnNavigateTo = true });
            nav.Configure(nameof(SettingsPage), new PageInfo { PageKey = nameof(SettingsPage), PageType = typeof(SettingsPage), VMType = typeof(SettingsViewModel), ReinitOnBack = false, ReinitOnNavigateTo = true });
            nav.Configure(nameof(TermsAndConditionsPage), new PageInfo { PageKey = nameof(TermsAndConditionsPage), PageType = typeof(TermsAndConditionsPage), VMType = typeof(TermsAndConditionsViewModel), ReinitOnBack = false, ReinitOnNavigateTo = true });
            nav.Configure(nameof(ScanBarcodePage), new PageInfo { PageKey = nameof(ScanBarcodePage), PageType = typeof(ScanBarcodePage), VMType = typeof(ScanBarcodeViewModel), ReinitOnBack = false, ReinitOnNavigateTo = true });
            nav.Configure(nameof(BarcodeScanResultPage), new PageInfo { PageKey = nameof(BarcodeScanResultPage), PageType = typeof(BarcodeScanResultPage), VMType = typeof(BarcodeScanResultViewModel), ReinitOnBack = false, ReinitOnNavigateTo = true });
            nav.Configure(nameof(PlainTermsAndConditionsPage), new PageInfo { PageKey = nameof(PlainTermsAndConditionsPage), PageType = typeof(PlainTermsAndConditionsPage), VMType = typeof(PlainTermsAndConditionsViewModel), ReinitOnBack = false, ReinitOnNavigateTo = true });
            nav.Configure(nameof(SplashPage), new PageInfo { PageKey = nameof(SplashPage), PageType = typeof(SplashPage), VMType = typeof(SplashViewModel), ReinitOnBack = false, ReinitOnNavigateTo = true });
            nav.Configure(nameof(AboutPage), new PageInfo { PageKey = nameof(AboutPage), PageType = typeof(AboutPage), VMType = typeof(AboutViewModel), ReinitOnBack = false, ReinitOnNavigateTo = true });
            nav.Configure(nameof(RefrigerantModelTypePage), new PageInfo { PageKey = nameof(RefrigerantModelTypePage), PageType = typeof(RefrigerantModelTypePage), VMType = typeof(RefrigerantModelTypeViewModel), ReinitOnBack = false, ReinitOnNavigateTo = true });
            nav.Configure(nameof(RefrigerantHelpPage), new PageInfo { PageKey = nameof(RefrigerantHelpPage), PageType = typeof(RefrigerantHelpPage), VMType = typeof(RefrigerantHelpViewModel), ReinitOnBack = false, ReinitOnNavigateTo = true });
            nav.Configure(nameof(RefrigerantModelSelectionPage), new PageInfo { PageKey = nameof(RefrigerantModelSelectionPage), PageType = typeof(RefrigerantModelSelectionPage), VMType = typeof(RefrigerantModelSelectionViewModel), ReinitOnBack = false, ReinitOnNavigateTo = true });
            nav.Configure(nameof(RefrigerantModelConfirmationPage), new PageInfo { PageKey = nameof(RefrigerantModelConfirmationPage), PageType = typeof(RefrigerantModelConfirmationPage), VMType = typeof(RefrigerantModelConfirmationViewModel), ReinitOnBack = false, ReinitOnNavigateTo = true });
            nav.Configure(nameof(RefrigerantSplitInputPage), new PageInfo { PageKey = nameof(RefrigerantSplitInputPage), PageType = typeof(RefrigerantSplitInputPage), VMType = typeof(RefrigerantSplitInputViewModel), ReinitOnBack = false, ReinitOnNavigateTo = true });
            nav.Configure(nameof(RefrigerantCalculationPage), new PageInfo { PageKey = nameof(RefrigerantCalculationPage), PageType = typeof(RefrigerantCalculationPage), VMType = typeof(RefrigerantCalculationViewModel), ReinitOnBack = false, ReinitOnNavigateTo = true });
            nav.Configure(nameof(RefrigerantVRFIndoorUnitsPage), new PageInfo { PageKey = nameof(RefrigerantVRFIndoorUnitsPage), PageType = typeof(RefrigerantVRFIndoorUnitsPage), VMType = typeof(RefrigerantVRFIndoorUnitsViewModel), ReinitOnBack = false, ReinitOnNavigateTo = true });
            nav.Configure(nameof(RefrigerantVRFInputPage), new PageInfo { PageKey = nameof(RefrigerantVRFInputPage), PageType = typeof(RefrigerantVRFInputPage), VMType = typeof(RefrigerantVRFInputViewModel), ReinitOnBack = false, ReinitOnNavigateTo = true });

            // Removing any earlier IAppNavigationService registration first means that building
            // App a second time replaces the old service instead of registering the interface
            // twice.
            SimpleIoc.Default.Unregister<IAppNavigationService>();
            // The factory closes over the local nav, so every resolve of IAppNavigationService
            // yields the instance configured above.
            SimpleIoc.Default.Register<IAppNavigationService>(() => nav);
            
            // The NavigationPage is created once and used both to initialize the navigation
            // service and as MainPage, so both refer to the same navigation stack.
            var page = GetStartPage();
            // Initialize runs before MainPage is set, so the service already holds the root page
            // when the page appears.
            nav.Initialize(page);
            MainPage = page;
        }

        protected override void OnStart()
        {
            // Handle when your app starts
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }

        private static NavigationPage GetStartPage()
        {
            // The splash page is the root of the stack and is given the AppStartUp sync type, so
            // the start-up path always opens on it.
            return new NavigationPage(new SplashPage(SplashViewModel.SyncType.AppStartUp));
        }

        private static bool CheckNotLoggedIn()
        {
            // Returns true when any one of the stored name, password or PIN has length zero; all
            // three must be non-empty to count as logged in.
            return Settings.UserName.Length == 0 || Settings.UserPassword.Length == 0 || Settings.UserPIN.Length == 0;
        }

        private static bool CheckSessionTimeOut()
        {
            // Compares the local time now with the stored login time. For example, 10.5 minutes
            // after login gives 10.5 > 10, which is true (timed out), while exactly 10 minutes
            // gives false because the test is strictly greater than.
            return (DateTime.Now - Settings.TimeOfLogin).TotalMinutes > 10;
        }
    }
}
