/*
 * Sets up the MVVM Light SimpleIoc container as the app-wide service locator, registers every view
 * model type once, and exposes each one through a property that resolves it under a string key.
 * The constructor must have run at least once before any property is read, because each getter
 * goes through ServiceLocator.Current, which only resolves after the provider is set. Registration
 * state lives in the static SimpleIoc.Default container and a static flag, so every Locator
 * instance shares it. The class also holds static lists of database file names that this file does
 * not itself use.
 */
using MiraDor.ViewModels;
using CommonServiceLocator;
using GalaSoft.MvvmLight.Ioc;

namespace MiraDor
{
    public class Locator
    {
        /// <summary>
        /// Page keys passed to GetInstance by the getters below; the same key always resolves to
        /// the same cached view model, so each key yields one shared instance.
        /// </summary>
        public const string UserActivationPage = "UserActivationPage";
        public const string UserLoginPage = "UserLoginPage";
        public const string MainMenuPage = "MainMenuPage";
        public const string AboutPage = "AboutPage";
        public const string ModelTypesPage = "ModelTypesPage";
        public const string PCBTypesPage = "PCBTypesPage";
        public const string EnterCodesPage = "EnterCodesPage";
        public const string ErrorDescriptionPage = "ErrorDescriptionPage";
        public const string ErrorCodeIdentificationPage = "ErrorCodeIdentificationPage";
        public const string SettingsPage = "SettingsPage";
        public const string TermsAndConditionsPage = "TermsAndConditionsPage";
        public const string ScanBarcodePage = "ScanBarcodePage";
        public const string BarcodeScanResultPage = "BarcodeScanResultPage";
        public const string SplashPage = "SplashPage";
        public const string PlainTermsAndConditionsPage = "PlainTermsAndConditionsPage";

        /// <summary>
        /// Names of earlier database files, kept apart from CurrentDatabaseFile; nothing in this
        /// class reads either list.
        /// </summary>
        public static readonly string[] OldDatabaseFiles = new string[] { "MiraDor.db", "MiraDor.db3", "MiraDor_v13.db3", "MiraDor_v15.db3", "MiraDor_v21.db3", "MiraDor_v24.db3" };
        /// <summary>
        /// Static and not readonly, so other code can reassign it at run time, and every reader
        /// sees the change.
        /// </summary>
        public static string CurrentDatabaseFile = "MiraDor_v30.db3";

        /// <summary>
        /// Static, so the registrations below run once per process even when several Locator
        /// objects are created.
        /// </summary>
        private static bool _isInitialized;

        public Locator()
        {
            // A second construction returns here before touching the container, so
            // SimpleIoc.Default is never asked to register the same type twice.
            if (_isInitialized)
            {
                return;
            }

            _isInitialized = true;

            // Must come before any getter runs: ServiceLocator.Current hands out whatever this
            // provider returns, here the shared SimpleIoc.Default.
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            // Register<T>() only records the type; SimpleIoc builds an instance lazily, the first
            // time a getter asks for it under a given key.
            SimpleIoc.Default.Register<MainMenuViewModel>();

            SimpleIoc.Default.Register<AboutViewModel>();

            SimpleIoc.Default.Register<ModelTypesViewModel>();

            SimpleIoc.Default.Register<PCBTypesViewModel>();

            SimpleIoc.Default.Register<EnterCodesViewModel>();

            SimpleIoc.Default.Register<ErrorDescriptionViewModel>();

            SimpleIoc.Default.Register<ErrorCodeIdentificationViewModel>();

            SimpleIoc.Default.Register<SettingsViewModel>();

            SimpleIoc.Default.Register<TermsAndConditionsViewModel>();

            SimpleIoc.Default.Register<ScanBarcodeViewModel>();

            SimpleIoc.Default.Register<BarcodeScanResultViewModel>();

            SimpleIoc.Default.Register<SplashViewModel>();

            SimpleIoc.Default.Register<PlainTermsAndConditionsViewModel>();

            // The refrigerant view models have no page-key constants; their getters pass literal
            // strings instead, which act as keys in the same way.
            SimpleIoc.Default.Register<RefrigerantModelTypeViewModel>();

            SimpleIoc.Default.Register<RefrigerantHelpViewModel>();

            SimpleIoc.Default.Register<RefrigerantModelSelectionViewModel>();

            SimpleIoc.Default.Register<RefrigerantModelConfirmationViewModel>();

            SimpleIoc.Default.Register<RefrigerantSplitInputViewModel>();

            SimpleIoc.Default.Register<RefrigerantCalculationViewModel>();

            SimpleIoc.Default.Register<RefrigerantVRFIndoorUnitsViewModel>();

            SimpleIoc.Default.Register<RefrigerantVRFInputViewModel>();
        }

        public AboutViewModel About
        {
            get
            {
                // Resolving with a key makes SimpleIoc create and cache one instance per distinct
                // key. Reading About twice returns the same object, while another key would
                // produce a separate one.
                return ServiceLocator.Current.GetInstance<AboutViewModel>(AboutPage);
            }
        }

        public MainMenuViewModel MainMenu
        {
            get
            {
                return ServiceLocator.Current.GetInstance<MainMenuViewModel>(MainMenuPage);
            }
        }

        public RefrigerantModelTypeViewModel RefrigerantModelType
        {
            get
            {
                // A literal key rather than a constant, so a caller that resolves this type must
                // repeat the exact string to reach the same instance.
                return ServiceLocator.Current.GetInstance<RefrigerantModelTypeViewModel>("RefrigerantModelTypePage");
            }
        }

        public RefrigerantHelpViewModel RefrigerantHelp
        {
            get
            {
                return ServiceLocator.Current.GetInstance<RefrigerantHelpViewModel>("RefrigerantHelpPage");
            }
        }

        public ModelTypesViewModel ModelTypes
        {
            get
            {
                return ServiceLocator.Current.GetInstance<ModelTypesViewModel>(ModelTypesPage);
            }
        }

        /// <summary>
        /// Named ModelTypeDetail but returns the PCBTypesViewModel cached under PCBTypesPage;
        /// bindings must use this property name.
        /// </summary>
        public PCBTypesViewModel ModelTypeDetail
        {
            get
            {
                return ServiceLocator.Current.GetInstance<PCBTypesViewModel>(PCBTypesPage);
            }
        }

        public RefrigerantModelSelectionViewModel RefrigerantModelSelection
        {
            get
            {
                return ServiceLocator.Current.GetInstance<RefrigerantModelSelectionViewModel>("RefrigerantModelSelectionPage");
            }
        }

        public RefrigerantModelConfirmationViewModel RefrigerantModelConfirmation
        {
            get
            {
                return ServiceLocator.Current.GetInstance<RefrigerantModelConfirmationViewModel>("RefrigerantModelConfirmationPage");
            }
        }

        public RefrigerantSplitInputViewModel RefrigerantSplitInput
        {
            get
            {
                return ServiceLocator.Current.GetInstance<RefrigerantSplitInputViewModel>("RefrigerantSplitInputPage");
            }
        }

        public RefrigerantVRFInputViewModel RefrigerantVRFInput
        {
            get
            {
                return ServiceLocator.Current.GetInstance<RefrigerantVRFInputViewModel>("RefrigerantVRFInputPage");
            }
        }


        public RefrigerantVRFIndoorUnitsViewModel RefrigerantVRFIndoorUnits
        {
            get
            {
                return ServiceLocator.Current.GetInstance<RefrigerantVRFIndoorUnitsViewModel>("RefrigerantVRFIndoorUnitsPage");
            }
        }
            

        /// <summary>
        /// The property is named RefrigerantCalculationResult, but the key is
        /// "RefrigerantCalculationPage"; both have to stay as they are for existing callers to get
        /// the same instance.
        /// </summary>
        public RefrigerantCalculationViewModel RefrigerantCalculationResult
        {
            get
            {
                return ServiceLocator.Current.GetInstance<RefrigerantCalculationViewModel>("RefrigerantCalculationPage");
            }
        }

        /// <summary>
        /// Like the other getters, this resolves the shared instance cached under its constant key,
        /// so state set on it persists across reads.
        /// </summary>
        public EnterCodesViewModel EnterCodes
        {
            get
            {
                return ServiceLocator.Current.GetInstance<EnterCodesViewModel>(EnterCodesPage);
            }
        }

        public ErrorDescriptionViewModel ErrorDescription
        {
            get
            {
                return ServiceLocator.Current.GetInstance<ErrorDescriptionViewModel>(ErrorDescriptionPage);
            }
        }

        public ErrorCodeIdentificationViewModel ErrorCodeIdentification
        {
            get
            {
                return ServiceLocator.Current.GetInstance<ErrorCodeIdentificationViewModel>(ErrorCodeIdentificationPage);
            }
        }

        public SettingsViewModel Settings
        {
            get
            {
                return ServiceLocator.Current.GetInstance<SettingsViewModel>(SettingsPage);
            }
        }

        public TermsAndConditionsViewModel TermsAndConditions
        {
            get
            {
                return ServiceLocator.Current.GetInstance<TermsAndConditionsViewModel>(TermsAndConditionsPage);
            }
        }

        public ScanBarcodeViewModel ScanBarcode
        {
            get
            {
                return ServiceLocator.Current.GetInstance<ScanBarcodeViewModel>(ScanBarcodePage);
            }
        }

        /// <summary>
        /// BarcodeScanResult and ScanBarcode are resolved under separate keys, so they are always
        /// distinct objects even though both relate to scanning.
        /// </summary>
        public BarcodeScanResultViewModel BarcodeScanResult
        {
            get
            {
                return ServiceLocator.Current.GetInstance<BarcodeScanResultViewModel>(BarcodeScanResultPage);
            }
        }

        public SplashViewModel Splash
        {
            get
            {
                return ServiceLocator.Current.GetInstance<SplashViewModel>(SplashPage);
            }
        }

        /// <summary>
        /// Last getter; like all the others, it would throw if read before any Locator had been
        /// constructed, because the provider would not be set yet.
        /// </summary>
        public PlainTermsAndConditionsViewModel PlainTermsAndConditions
        {
            get
            {
                return ServiceLocator.Current.GetInstance<PlainTermsAndConditionsViewModel>(PlainTermsAndConditionsPage);
            }
        }
    }
}
