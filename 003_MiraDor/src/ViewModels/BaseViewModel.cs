/*
 * Shared base for the app's page view models. It holds the navigation service, the header and
 * footer state that pages bind to, a loading flag, and the common commands for back, home, scan,
 * menu and other page changes. Most settable properties raise PropertyChanged only when the value
 * actually changes. Commands are built in the constructor and route through the injected
 * navigation service using page keys such as MainMenuPage. Label texts live in static properties
 * shared by every instance, and subclasses use the protected Login, ReturnContentBlocks and Notify
 * helpers to sign in, fetch content blocks and show toasts.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using MiraDor.Helpers;
using MiraDor.Interfaces;
using MiraDor.Model;
using MiraDor.Repository;
using MiraDor.Service.Models;
using MiraDor.Services;
using Plugin.Toasts;
using Settings = MiraDor.Helpers.Settings;
using Xamarin.Forms;

namespace MiraDor.ViewModels
{
    public class BaseViewModel : ViewModelBase, IViewModel
    {
		#region Variables

		#endregion

		#region Protected fields
		/// <summary>
		/// Navigation service passed to the constructor; it is never null after construction, and
		/// every command handler routes through it using page keys.
		/// </summary>
		protected readonly IAppNavigationService _navigationService;
		#endregion

		#region Properties
        public int AppLanguageID { get; set; }
		#endregion

		#region Private operations

		#endregion
		/// <summary>
		/// Asks on Page for confirmation before forgetting the user, so Page must be set before
		/// this runs. It is async void, so callers cannot await it. IsLoading stays true while the
		/// dialog is open and is reset whichever button is tapped.
		/// </summary>
		public async void TryForgetUser()
        {
            IsLoading = true;

            // DisplayAlert yields true for the accept button ("OK") and false for "Cancel".
            if (await Page.DisplayAlert("Warning", "Do you want to completely log out?", "OK", "Cancel"))
            {
                Helpers.ForgetUser.Forget(_navigationService);
            }
            IsLoading = false;
        }

        /// <summary>
        /// Returns true only when the service answers with a non-empty user name and a role other
        /// than "not allowed". The role is compared in lower case, so "Not Allowed" is rejected
        /// too. The password must be non-empty. Any exception, including one from a null argument
        /// or a null reply, is swallowed and gives false.
        /// </summary>
        protected async Task<bool> Login(string userName, string password)
        {
            bool isAuth = false;
            try
            {
                if (userName.Length >= 0 && password.Length > 0)
                {
                    var auth = await AuthenticationService.Instance.Login(userName, password);
                    isAuth = !string.IsNullOrEmpty(auth.UserName) && !string.IsNullOrEmpty(auth.Role) && auth.Role.ToLower() != "not allowed";

                    if (isAuth)
                    {
                        // On success the ThemeColor resource is set from the configured background
                        // color before moving to the main menu.
                        Application.Current.Resources["ThemeColor"] = BackgroundColor;
                        _navigationService.NavigateTo("MainMenuPage");
                    }

                }
            }
            catch (System.Net.WebException)
            {
            }
            catch
            {
            }
            finally
            {
                // Reset here on every outcome, although Login itself never sets IsLoading to true.
                IsLoading = false;
            }

            return isAuth;
        }
		/// <summary>
		/// Creates a fresh repository through its async factory on each call and returns the blocks
		/// it finds for the query. EnterCodesViewModel passes a page name and then picks single
		/// blocks by Code.
		/// </summary>
		public async Task<List<ContentBlockHelper>> ReturnContentBlocks(string likeQuery)
		{
			var repo = await ContentBlocksRepository.CreateAsync();
			return await repo.GetContenBlocks(likeQuery);
		}

        /// <summary>
        /// Protected, so subclasses can assign it without raising PropertyChanged.
        /// EnterCodesViewModel reads its ModelTypeID and Description, so it must be set before that
        /// page loads.
        /// </summary>
        protected ModelTypeDetails _selectedModelDetail;
		public ModelTypeDetails SelectedModelDetail
		{
            get => _selectedModelDetail;
            set
            {
                // Change notification fires only when a different reference is assigned.
                if (_selectedModelDetail != value)
                {
                    _selectedModelDetail = value;
                    RaisePropertyChanged(() => SelectedModelDetail);
                }
            }
		}


        protected Xamarin.Forms.Color _footerHomeTextColor;

        public Xamarin.Forms.Color FooterHomeTextColor
        {
            get
            {
                return _footerHomeTextColor;
            }
            set
            {

                if (_footerHomeTextColor != value)
                {
                    _footerHomeTextColor = value;
                    RaisePropertyChanged(() => FooterHomeTextColor);
                }
            }
        }

        private string _footerHomeImage = "";

        public string FooterHomeImage
        {
            get
            {
                return _footerHomeImage;
            }
            set
            {

                if (_footerHomeImage != value)
                {
                    _footerHomeImage = value;
                    RaisePropertyChanged(() => FooterHomeImage);
                }
            }
        }
        #region UI Components

        /// <summary>
        /// Static label texts shared by every view model instance. The instance getters below
        /// return them, and nothing here raises PropertyChanged when they change.
        /// </summary>
        public static string stSettingsText { get; set; }
        public static string stTermsAndConditionsText { get; set; }
        public static string stContactUsText { get; set; }
        public static string stFooterBackText { get; set; }
        public static string stFooterHomeText { get; set; }
        public static string stFooterScanText { get; set; }
        public static string stAboutText { get; set; }
        public static string stErrorHeaderText { get; set; }
        public static string stSyncText { get; set; }
        /// <summary>
        /// Static flag shared across all view models; OnBackCommandHandler reads it and clears it
        /// after use.
        /// </summary>
        public static bool SingleTypeModelGoBackTwoSteps = false;

        public string AboutText
        {
            get { return stAboutText; }
        }

        public string SettingsText
        {
            get { return stSettingsText; }

        }

        public string TermsAndConditionsText
        {

            get { return stTermsAndConditionsText; }

        }
        public string ContactUsText
        {

            get { return stContactUsText; }

        }
        public string SyncText
        {

            get { return stSyncText; }

        }
        

        private string _footerTextLine1 = "";


        public string FooterTextLine1
        {
            get
            {
                return _footerTextLine1;
            }
            set
            {

                if (_footerTextLine1 != value)
                {
                    _footerTextLine1 = value;
                    RaisePropertyChanged(() => FooterTextLine1);
                }
            }
        }


        private string _footerTextLine2 = "";

        public string FooterTextLine2
        {
            get
            {
                return _footerTextLine2;
            }
            set
            {

                if (_footerTextLine2 != value)
                {
                    _footerTextLine2 = value;
                    RaisePropertyChanged(() => FooterTextLine2);
                }
            }
        }

        /// <summary>
        /// Computed on every read from the app configuration's hex color, falling back to blue when
        /// no configuration is loaded. It raises no change notification.
        /// </summary>
        public Xamarin.Forms.Color BackgroundColor
        {
            get
            {
                if (Settings.AppConfiguration == null)
                {
                    return Xamarin.Forms.Color.Blue;
                }
                return Xamarin.Forms.Color.FromHex(Settings.AppConfiguration.BackgroundColor);
            }
        }

        public string FooterBackText
        {

            get { return stFooterBackText; }

        }
        public string FooterHomeText
        {

            get { return stFooterHomeText; }
        }

        public string FooterScanText
        {


            get { return stFooterScanText; }

        }

        public string ErrorHeaderText
        {

            get { return stErrorHeaderText; }

        }
        public static string stBarcodeScanError;
        public string BarcodeScanError
        {

            get { return stBarcodeScanError; }

        }

        private string _headerText = "";

        public string SecondHeaderText
        {
            get
            {
                return _secondHeaderText;
            }
            set
            {

                if (_secondHeaderText != value)
                {
                    _secondHeaderText = value;
                    RaisePropertyChanged(() => SecondHeaderText);
                }
            }
        }

        private bool _isSecondHeaderVisible;
        public bool IsSecondHeaderVisible
        {
            get
            {
                return _isSecondHeaderVisible;
            }
            set
            {
                if (_isSecondHeaderVisible != value)
                {
                    _isSecondHeaderVisible = value;
                    RaisePropertyChanged(() => IsSecondHeaderVisible);
                }
            }
        }

        private string _secondHeaderText = "";

        private string _headerImage;
        public string HeaderImage
        {
            get
            {
                return _headerImage;
            }
            set
            {
                if (_headerImage != value)
                {
                    _headerImage = value;
                    RaisePropertyChanged(() => HeaderImage);

                }
            }
        }

        /// <summary>
        /// The getter upper-cases the stored text, so "Error codes" is shown as "ERROR CODES". The
        /// setter compares and stores the text exactly as given.
        /// </summary>
        public string HeaderText
        {
            get
            {
                return _headerText.ToUpper();
            }
            set
            {

                if (_headerText != value)
                {
                    _headerText = value;
                    RaisePropertyChanged(() => HeaderText);
                }
            }
        }

        /// <summary>
        /// Page that dialogs are shown on; TryForgetUser needs it to be set.
        /// </summary>
        public ContentPage Page { get; set; }

        private bool _isHeaderVisible;
        public bool IsHeaderVisible
        {
            get
            {
                return _isHeaderVisible;
            }
            set
            {

                if (_isHeaderVisible != value)
                {
                    _isHeaderVisible = value;
                    RaisePropertyChanged(() => IsHeaderVisible);
                }
            }
        }

        private bool _isExtraPanelVisible;
        public bool IsExtraPanelVisible
        {
            get
            {
                return _isExtraPanelVisible;
            }
            set
            {
                if (_isExtraPanelVisible != value)
                {
                    _isExtraPanelVisible = value;
                    RaisePropertyChanged(() => IsExtraPanelVisible);
                }
            }
        }
        private bool _isAboutVisible;
        public bool IsAboutVisible
        {
            get
            {
                return _isAboutVisible;
            }
            set
            {

                if (_isAboutVisible != value)
                {
                    _isAboutVisible = value;
                    RaisePropertyChanged(() => IsAboutVisible);
                }
            }
        }
        private bool _isLogoImageVisible;
        public bool IsLogoImageVisible
        {
            get
            {
                return _isLogoImageVisible;
            }
            set
            {
                if (_isLogoImageVisible != value)
                {
                    _isLogoImageVisible = value;
                    RaisePropertyChanged(() => IsLogoImageVisible);
                }
            }
        }
        private bool _isBackButtonVisible;
        public bool IsBackButtonVisible
        {
            get
            {
                return _isBackButtonVisible;
            }
            set
            {
                if (_isBackButtonVisible != value)
                {
                    _isBackButtonVisible = value;
                    RaisePropertyChanged(() => IsBackButtonVisible);
                }
            }
        }
        /// <summary>
        /// Busy flag; EnterCodesViewModel's commands use it as their can-execute condition.
        /// </summary>
        private bool _isLoading;
        public bool IsLoading
        {
            get
            {
                return _isLoading;
            }
            set
            {
                if (_isLoading != value)
                {
                    _isLoading = value;
                    RaisePropertyChanged(() => IsLoading);
                }
            }
        }

        #endregion



        #region implementation

        public ICommand OnMenuOpenCommand { get; protected set; }
        public ICommand OnBackCommand { get; protected set; }
        public ICommand OnAboutCommand { get; protected set; }
        public ICommand OnExitCommand { get; protected set; }
        public ICommand OnSettingsSelectedCommand { get; protected set; }
        public ICommand OnTermsAndConditionsSelectedCommand { get; protected set; }
        public ICommand OnContactUsSelectedCommand { get; protected set; }
        public ICommand OnSyncCommand { get; protected set; }
        public ICommand OnHomeCommand { get; protected set; }
        public ICommand OnScanCommand { get; protected set; }
        public ICommand OnCalculateCommand { get; protected set; }

        #endregion


        #region constructor
        /// <summary>
        /// Rejects a null navigation service. The visibility defaults go through the setters, so
        /// only those that change from false (header, logo, back button, About) raise
        /// PropertyChanged. IsExtraPanelVisible and IsLoading are already false.
        /// </summary>
        public BaseViewModel(IAppNavigationService navigationService)
        {

            if (navigationService == null)
            {
                throw new ArgumentNullException("navigationService");
            }

            _navigationService = navigationService;

            IsHeaderVisible = true;
            IsLogoImageVisible = true;
            IsBackButtonVisible = true;
            IsAboutVisible = true;
            IsExtraPanelVisible = false;

            IsLoading = false;

            OnMenuOpenCommand = new RelayCommand(OnMenuOpenCommandHandler);
            OnBackCommand = new RelayCommand(OnBackCommandHandler);
            // The About, Settings and Terms commands push their page without checking which page
            // is current.
            OnAboutCommand = new RelayCommand(() => { _navigationService.NavigateTo("AboutPage"); });
            OnSettingsSelectedCommand = new RelayCommand(() => { _navigationService.NavigateTo("SettingsPage"); });
            OnTermsAndConditionsSelectedCommand = new RelayCommand(() => { _navigationService.NavigateTo("TermsAndConditionsPage"); });

            // Contact Us leaves the app and opens a fixed web address with the device's handler.
            OnContactUsSelectedCommand = new RelayCommand(() =>
			Device.OpenUri(new System.Uri("http://www.aircon-supplier.example/suppliers-contacts/where-to-find-our-products")));

            OnHomeCommand = new RelayCommand(OnHomeCommandHandler);
            OnScanCommand = new RelayCommand(OnScanCommandHandler);
            // Sync goes to the splash page with ForceSync as the navigation parameter.
            OnSyncCommand = new RelayCommand(() => { _navigationService.NavigateTo("SplashPage", SplashViewModel.SyncType.ForceSync); });

            OnCalculateCommand = new RelayCommand(OnCalculateCommandHandler);

        }

        /// <summary>
        /// Goes back to the main menu unless it is already the current page, so tapping Home there
        /// does nothing.
        /// </summary>
        private void OnHomeCommandHandler()
        {
            if (_navigationService.CurrentPageKey != "MainMenuPage")
            {
                _navigationService.GoBack("MainMenuPage");
            }


        }

        /// <summary>
        /// Applies the same rule to the scan page, using GoBack with its key.
        /// </summary>
        private void OnScanCommandHandler()
        {
            if (_navigationService.CurrentPageKey != "ScanBarcodePage")
            {
                _navigationService.GoBack("ScanBarcodePage");
            }

        }

        /// <summary>
        /// Unlike Home and Scan, this pushes the refrigerant model type page with NavigateTo
        /// instead of going back to it. It is skipped when that page is already current.
        /// </summary>
        private void OnCalculateCommandHandler()
        {
            if (_navigationService.CurrentPageKey != "RefrigerantModelTypePage")
            {
                _navigationService.NavigateTo("RefrigerantModelTypePage");
            }
        }

        private void OnTermsAndConditionsSelectedCommandHandler()
        {
            


        }

        /// <summary>
        /// Back from the scan page goes forward to the main menu. From RefrigerantSplitInputPage or
        /// RefrigerantVRFIndoorUnitsPage with SingleTypeModelGoBackTwoSteps set, it pops two pages.
        /// Every other case pops one page.
        /// </summary>
        private void OnBackCommandHandler()
        { 
            Console.WriteLine(_navigationService.CurrentPageKey);
            Console.WriteLine(SingleTypeModelGoBackTwoSteps);
            if (_navigationService.CurrentPageKey == "ScanBarcodePage")
            {
                _navigationService.NavigateTo("MainMenuPage");
                return; 
            }

            if (_navigationService.CurrentPageKey == "RefrigerantSplitInputPage" || _navigationService.CurrentPageKey == "RefrigerantVRFIndoorUnitsPage")
            {
                if (SingleTypeModelGoBackTwoSteps)
                {
                    _navigationService.GoBack(2);
                    // Cleared right after use so only this one back press skips two pages. If it
                    // stayed set, every later back press from these pages would also skip two.
                    SingleTypeModelGoBackTwoSteps = false;
                    return;
                }
            }

            _navigationService.GoBack();         

        }

        /// <summary>
        /// Toggles the extra panel. About shows only when the panel is now open on the main menu
        /// page. For example, on MainMenuPage a closed panel opens and shows About, and the next
        /// press closes it and hides About. On any other page About is always hidden.
        /// </summary>
        private void OnMenuOpenCommandHandler()
        {
            IsExtraPanelVisible = !IsExtraPanelVisible;

            if (_navigationService.CurrentPageKey == "MainMenuPage" && IsExtraPanelVisible)
            {
                IsAboutVisible = true;
            }
            else
            {
                IsAboutVisible = false;
            }
        }

#pragma warning disable CS4014
        /// <summary>
        /// Shows a two-second toast through the IToastNotificator registered with
        /// DependencyService. It is async void, so callers do not wait for the toast.
        /// </summary>
        private async void Notify(string title, string message, ToastNotificationType type)
        {
            var notificator = DependencyService.Get<IToastNotificator>();

            await notificator.Notify(type, title, message, TimeSpan.FromSeconds(2));

        }
#pragma warning restore CS4014

        /// <summary>
        /// Info toast; the overloads below differ only in the toast type.
        /// </summary>
        protected void Notify(string title, string message)
        {

            Notify(title, message, ToastNotificationType.Info);

        }

        protected void NotifyWarning(string title, string message)
        {

            Notify(title, message, ToastNotificationType.Warning);

        }

        /// <summary>
        /// Error toasts take their title from the shared ErrorHeaderText label.
        /// </summary>
        protected void NotifyError(string message)
        {

            Notify(ErrorHeaderText, message, ToastNotificationType.Error);

        }


        protected void NotifySuccess(string title, string message)
        {
            Notify(title, message, ToastNotificationType.Success);
        }
        #endregion

    }
}
