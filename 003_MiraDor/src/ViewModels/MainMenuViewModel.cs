/*
 * Holds the home screen's display state: three upper-cased menu labels, header and footer images,
 * and a command that opens the model types page. BindLocalLanguage fills those labels, the header
 * and several static texts kept on BaseViewModel. It takes them from three content-block groups
 * that ReturnContentBlocks fetches in turn, finding each entry by its Code. After each static
 * assignment, a property change is raised by name so bindings on the matching inherited text
 * property reread the value. Errors from any fetch or lookup go to NotifyError, and the extra
 * panel is hidden once loading ends either way.
 */
using GalaSoft.MvvmLight.Command;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MiraDor.ViewModels
{
    public class MainMenuViewModel : BaseViewModel
    {
        #region Variables
        /// <summary>
        /// The backing fields keep the text exactly as it was set; only the getters upper-case it,
        /// so the setters compare and store the original casing.
        /// </summary>
        string _calculateRefrigerantText = string.Empty;
        string _qrScannerText = string.Empty;
        string _searchForErrorCodeText = string.Empty;
        #endregion

        #region Constructor
        public MainMenuViewModel(Interfaces.IAppNavigationService navigationService) : base(navigationService)
        {
            this.HeaderImage = "home.png";
            this.FooterHomeImage = "footer_home_grey.png";
            this.FooterHomeTextColor = Color.FromHex("#474747");

            this.IsBackButtonVisible = false;
            this.IsSecondHeaderVisible = false;

            // The command goes straight to the page registered under "ModelTypesPage", with no
            // parameter and no can-execute predicate, so it stays enabled while anything loads.
            ErrorCodeCommand = new RelayCommand(() =>
            {
                _navigationService.NavigateTo("ModelTypesPage");
            });
        }
        #endregion

        #region Properties
        public string SearchForErrorCodeText
        {
            get
            {
                // ToUpper follows the current culture's casing rules, so a stored "Scan code" is
                // shown as "SCAN CODE".
                return _searchForErrorCodeText.ToUpper();
            }
            set
            {
                // Setting the same text again raises no change, but the comparison uses the stored
                // casing: setting "Scan" after "scan" still notifies even though the getter
                // returns "SCAN" both times.
                if (_searchForErrorCodeText != value)
                {
                    _searchForErrorCodeText = value;
                    RaisePropertyChanged(() => SearchForErrorCodeText);
                }
            }
        }
        public string QRScannerText
        {
            get
            {
                return _qrScannerText.ToUpper();
            }
            set
            {
                if (_qrScannerText != value)
                {
                    _qrScannerText = value;
                    RaisePropertyChanged(() => QRScannerText);
                }
            }
        }
        public string CalculateRefrigerantText
        {
            get
            {
                return _calculateRefrigerantText.ToUpper();
            }
            set
            {
                if (_calculateRefrigerantText != value)
                {
                    _calculateRefrigerantText = value;
                    RaisePropertyChanged(() => CalculateRefrigerantText);
                }
            }
        }
        #endregion

        #region Commands
        public System.Windows.Input.ICommand ErrorCodeCommand { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Each of the three groups is fetched and applied in order; a null or empty group is
        /// skipped and the later groups still load.
        /// </summary>
        public async Task BindLocalLanguage()
        {
            try
            {
                var HomePageText = await ReturnContentBlocks("HomePage");
                if (HomePageText != null && HomePageText.Count > 0)
                {
                    // First throws InvalidOperationException when no entry has the code, which
                    // jumps to the catch. Any labels after the missing one, and the footer and
                    // application groups, then keep their old values.
                    CalculateRefrigerantText = HomePageText.First(f => f.Code == "HomePage-CalculateRefrigerantText").Description;
                    SearchForErrorCodeText = HomePageText.First(f => f.Code == "HomePage-SearchForErrorCode").Description;
                    QRScannerText = HomePageText.First(f => f.Code == "HomePage-QRScanner").Description;
                    HeaderText = HomePageText.First(f => f.Code == "HomePage-Header").Description;

                    // Static fields are shared by every BaseViewModel instance, so this text
                    // outlives this page, while the explicit notification reaches only this
                    // instance's bindings.
                    BaseViewModel.stSettingsText = HomePageText.First(f => f.Code == "HomePage-Settings").Description;
                    RaisePropertyChanged(() => SettingsText);

                    BaseViewModel.stTermsAndConditionsText = HomePageText.First(f => f.Code == "HomePage-TermsAndConditions").Description;
                    RaisePropertyChanged(() => TermsAndConditionsText);

                    BaseViewModel.stContactUsText = HomePageText.First(f => f.Code == "HomePage-Contact").Description;
                    RaisePropertyChanged(() => ContactUsText);

                    BaseViewModel.stSyncText = HomePageText.First(f => f.Code == "HomePage-Sync").Description;
                    RaisePropertyChanged(() => SyncText);

                    BaseViewModel.stAboutText = HomePageText.First(f => f.Code == "HomePage-About").Description;
                    RaisePropertyChanged(() => AboutText);
                }

                var FooterText = await ReturnContentBlocks("Footer");
                if (FooterText != null && FooterText.Count > 0)
                {
                    BaseViewModel.stFooterHomeText = FooterText.First(f => f.Code == "Footer-Home").Description;
                    RaisePropertyChanged(() => FooterHomeText);

                    BaseViewModel.stFooterBackText = FooterText.First(f => f.Code == "Footer-Back").Description;
                    RaisePropertyChanged(() => FooterBackText);

                    BaseViewModel.stFooterScanText = FooterText.First(f => f.Code == "Footer-Scan").Description;
                    RaisePropertyChanged(() => FooterScanText);
                }

                var ErrorStreamText = await ReturnContentBlocks("Application");
                if (ErrorStreamText != null && ErrorStreamText.Count > 0)
                {
                    BaseViewModel.stErrorHeaderText = ErrorStreamText.First(f => f.Code == "Application-ErrorHeader").Description;
                    RaisePropertyChanged(() => ErrorHeaderText);

                    BaseViewModel.stBarcodeScanError = ErrorStreamText.First(f => f.Code == "Application-BarcodeScanError").Description;
                    RaisePropertyChanged(() => BarcodeScanError);
                }
            }
            catch (Exception ex)
            {
                NotifyError(ex.Message);
            }
            finally
            {
                // Runs after success or failure, so a failed content lookup never leaves the extra
                // panel open.
                IsExtraPanelVisible = false;
            }
        }
        #endregion
    }
}
