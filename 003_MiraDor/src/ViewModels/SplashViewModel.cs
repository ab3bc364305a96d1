/*
 * Drives the splash screen, deciding whether to sync with the server and then navigating to the
 * main menu or the terms page. InitializeApplication runs SyncOnAppStartup for AppStartUp and
 * ForceSync otherwise, wraps both with the loading flag and turns exceptions into error notices.
 * The first stored LocalApplicationSettings row steers each path through its token, version, last
 * sync time and Wi-Fi preference. A server version that differs from the stored one leads to the
 * terms page. Display texts come from content blocks looked up by page and code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MiraDor.Helpers;
using MiraDor.Interfaces;
using MiraDor.Model;
using MiraDor.Repository;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;

namespace MiraDor.ViewModels
{
    /// <inheritdoc />
    /// <summary>
    /// Splash view model class.
    /// </summary>
    public class SplashViewModel : BaseViewModel
    {
        #region Public Enum

        /// <summary>
        /// Enum data type to differentiate from calling pages.
        /// </summary>
        public enum SyncType
        {
            /// <summary>
            /// Selects SyncOnAppStartup; every other value goes to ForceSync.
            /// </summary>
            AppStartUp,

            /// <summary>
            /// ForceSync then creates tables, pulls entities, syncs and saves updated settings.
            /// </summary>
            TermsAndConditionsAccepted,
            /// <summary>
            /// ForceSync only re-checks the version and picks the main menu or the terms page.
            /// </summary>
            ForceSync
        }

        #endregion

        #region Class Variables

        string _infoText;
        string _versionText;
        string _developedBy;

        #endregion

        #region Consturctor

        /// <inheritdoc />
        /// <summary>
        /// Construtor that initializes and call object to Base View Model.
        /// </summary>
        /// <param name="navigationService"></param>
        public SplashViewModel(IAppNavigationService navigationService) : base(navigationService)
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Current sync type 
        /// </summary>
        public SyncType CurrentSyncType { get; set; }

        /// <summary>
        /// These label properties notify only when the value actually changes.
        /// </summary>
        public string InfoText
        {
            get => _infoText;
            set
            {
                if (_infoText != value)
                {
                    _infoText = value;
                    RaisePropertyChanged(() => InfoText);
                }
            }
        }

        public string VersionText
        {
            get => _versionText;
            set
            {
                if (_versionText != value)
                {
                    _versionText = value;
                    RaisePropertyChanged(() => VersionText);
                }
            }
        }

        public string DevelopedBy
        {
            get => _developedBy;
            set
            {
                if (_developedBy != value)
                {
                    _developedBy = value;
                    RaisePropertyChanged(() => DevelopedBy);
                }
            }
        }
        /// <summary>
        /// Static, so the terms syncing text from the last version check outlives this instance and
        /// becomes the syncing message in a later ForceSync.
        /// </summary>
        private static string _staticSyncText { get; set; }

        private string _syncingText;
        public string SyncingText
        {
            get => _syncingText;
            set
            {
                if (_syncingText != value)
                {
                    _syncingText = value;
                    RaisePropertyChanged(() => SyncingText);
                }
            }
        }


        #endregion

        #region Public Method

        /// <summary>
        /// Check app updates and language translations.
        /// </summary>
        /// <returns></returns>
        public async Task InitializeApplication()
        {
            // Cleared in finally, so the loading flag drops even when a sync throws.
            IsLoading = true;
            try
            {
                //when app launches for the first time. no local db will be found.
                if (CurrentSyncType == SyncType.AppStartUp)
                {
                    await SyncOnAppStartup();
                }
                else
                {
                    await ForceSync();
                }
            }
            catch (Exception ex)
            {
                // Network, repository and missing content-block failures all end here as an error
                // message.
                NotifyError(ex.Message);
            }
            finally
            {
                IsLoading = false;
            }
        }



        #endregion

        #region Private Method

        /// <summary>
        /// Synchronises settings and data depending on the current sync type.
        /// </summary>
        /// <returns></returns>
        private async Task ForceSync()
        {
            //get settings
            var settRepo = await LocalApplicationSettingsRepository.CreateAsync();

            var currentSettings = new List<LocalApplicationSettings>();

            currentSettings = await settRepo.GetAll();
            // A null or empty result takes the first-time branch below.
            if (currentSettings != null && currentSettings.Count > 0)
            {
                // Reused for server calls unless the entity fetch comes back empty.
                var webApiToken = currentSettings.First().WebAPIToken;

                //get version number and updated templates to show terms and conditions
                SyncingText = _staticSyncText;
                if (CurrentSyncType == SyncType.ForceSync)
                {
                    // Runs the version check off the UI thread with a fixed early date and the
                    // stored token; the result also carries the terms text.
                    var checkVersion = await Task.Run(() => Synchronisation.GetVersionNumberAndTAC(new DateTime(2000, 1, 1), webApiToken));

                    _staticSyncText = checkVersion.TACSyncingText;

                    // Ordinal string equality: server "2.1" against stored "2.0", or an empty
                    // stored version, opens the terms page.
                    if (checkVersion.VersionNumber == currentSettings.First().ApplicationVersion)
                    {
                        //navigate directly to main menu
                        _navigationService.NavigateTo("MainMenuPage");
                    }
                    else
                    {
                        // The version check result is the navigation parameter for the terms page.
                        _navigationService.NavigateTo("PlainTermsAndConditionsPage", checkVersion);
                    }
                }
                else if (CurrentSyncType == SyncType.TermsAndConditionsAccepted)
                {
                    // On both sync paths, table creation comes before SyncApp.
                    await Synchronisation.CreateTables();
                    var entityList = await Synchronisation.Api_GetEntities(webApiToken);

                    //if empty try to get the token again then call Api_GetEntities
                    if (entityList == string.Empty)
                    {
                        // When the entity list is empty, a fresh token is fetched and the fetch
                        // retried once; a second empty list still goes to SyncApp.
                        webApiToken = await Synchronisation.Api_GetToken();

                        // Changes only the in-memory row until the Update below.
                        currentSettings.First().WebAPIToken = webApiToken;
                        entityList = await Synchronisation.Api_GetEntities(webApiToken);
                    }
                    // Passes the stored last sync date, unlike the first-time path's fixed early
                    // date.
                    await Task.Run(() => Synchronisation.SyncApp(entityList, currentSettings.First().LastSyncDate, webApiToken));

                    // Set only after SyncApp returns, so a failed sync leaves stored settings
                    // untouched.
                    currentSettings.First().LastSyncDate = DateTime.UtcNow;
                    currentSettings.First().WebAPIToken = webApiToken;
                    currentSettings.First().AreTermsAndConditionsAccepted = true;
                    // Read from the freshly synced settings table; empty when it has no rows.
                    currentSettings.First().ApplicationVersion = await GetApplicationVersion();

                    // Token, sync time, acceptance flag and version are saved in one update before
                    // navigating.
                    await settRepo.Update(currentSettings.First());

                    _navigationService.NavigateTo("MainMenuPage");
                }
            }
            else
            {
                //setup settings for the first time in case of user skip the internet checking on app startup   
                SyncingText = "Syncing for the first time.\nThis may take a few moments.";

                // First-time path: no stored token exists, so one is fetched before any other
                // call.
                var webApiToken = await Synchronisation.Api_GetToken();

                var entityList = await Synchronisation.Api_GetEntities(webApiToken);

                await Synchronisation.CreateTables();
                await Task.Run(() => Synchronisation.SyncApp(entityList, new DateTime(2000, 1, 1), webApiToken));

                var versionNumber = await GetApplicationVersion();

                // Uses the synced language flagged IsDefault; First throws if none is flagged.
                var languageID = (await (await LanguagesRepository.CreateAsync()).GetAll()).First(f => f.IsDefault).ID;

                // ID is fixed at 1, Wi-Fi-only downloads default to on, and acceptance is recorded
                // here directly.
                var newSettings = new LocalApplicationSettings
                {
                    ID = 1,
                    LastSyncDate = DateTime.UtcNow,
                    LanguageID = languageID,
                    WebAPIToken = webApiToken,
                    DownloadDataViaWIFI = true,
                    AreTermsAndConditionsAccepted = true,
                    ApplicationVersion = versionNumber
                };

                // The app-wide language is set before navigating, as on the startup path.
                App.AppLanguageID = languageID;

                await settRepo.Insert(newSettings);

                currentSettings = await settRepo.GetAll();

                _navigationService.NavigateTo("MainMenuPage");
            }
        }

        /// <summary>
        /// Checks settings and version on app startup and navigates accordingly.
        /// </summary>
        /// <returns></returns>
        private async Task SyncOnAppStartup()
        {
            //get settings
            var settRepo = await LocalApplicationSettingsRepository.CreateAsync();

            var currentSettings = new List<LocalApplicationSettings>();

            currentSettings = await settRepo.GetAll();

            // A first launch with no settings row fetches only a token and the version check;
            // nothing is synced or saved here.
            if (currentSettings.Count == 0)
            {
                //setup settings for the first time
                if (CrossConnectivity.Current.IsConnected)
                {
                    SyncingText = "Syncing for the first time.\nThis may take a few moments.";
                    var webApiToken = await Synchronisation.Api_GetToken();

                    var checkVersion = await Task.Run(() => Synchronisation.GetVersionNumberAndTAC(new DateTime(2000, 1, 1), webApiToken));

                    _staticSyncText = checkVersion.TACSyncingText;

                    _navigationService.NavigateTo("PlainTermsAndConditionsPage", checkVersion);

                }
                else
                {
                    // No navigation follows, so the splash stays up with this message.
                    NotifyError("Device is not connected to internet. Please connect to internet and restart the app.");
                }
            }
            else
            {
                // The stored language is set before the content-block lookup below.
                App.AppLanguageID = currentSettings.First().LanguageID;

                var retVal = await ReturnContentBlocks("LoadingPage");

                // First throws if the syncing-text code is missing.
                if (retVal != null && retVal.Count > 0)
                    SyncingText = retVal.First(f=>f.Code== "LoadingPage-SyncingText").Description;

                if (CrossConnectivity.Current.IsConnected)
                {
                    // Checks the version when Wi-Fi-only is off, or it is on and Wi-Fi is active;
                    // Wi-Fi-only on cellular goes straight to the menu.
                    if ((currentSettings.First().DownloadDataViaWIFI
                         && CrossConnectivity.Current.ConnectionTypes.Contains(ConnectionType.WiFi))
                        || (!currentSettings.First().DownloadDataViaWIFI))
                    {
                        //get version number and updated templates to show terms and conditions
                        var webApiToken = currentSettings.First().WebAPIToken;

                        // Uses the stored token without fetching a new one.
                        var checkVersion = await Task.Run(() => Synchronisation.GetVersionNumberAndTAC(new DateTime(2000, 1, 1), webApiToken));

                        _staticSyncText = checkVersion.TACSyncingText;

                        // Same ordinal comparison as ForceSync: equal goes to the menu, anything
                        // else to the terms page.
                        if (checkVersion.VersionNumber == currentSettings.First().ApplicationVersion)
                        {
                            //navigate directly to main menu
                            _navigationService.NavigateTo("MainMenuPage");

                        }
                        else
                        {
                            _navigationService.NavigateTo("PlainTermsAndConditionsPage", checkVersion);
                        }
                    }
                    else
                    {
                        _navigationService.NavigateTo("MainMenuPage");
                    }
                }
                else
                {
                    // Offline launches with settings skip the version check.
                    _navigationService.NavigateTo("MainMenuPage");
                }
            }
        }

        /// <summary>
        /// Returns application version.
        /// </summary>
        /// <returns></returns>
        private async Task<string> GetApplicationVersion()
        {
            // Takes the version from the first row of the settings table, or an empty string when
            // none exist.
            var settings = await (await SettingsRepository.CreateAsync()).GetAll();

            return settings != null && settings.Count > 0 ? settings.First().Version : string.Empty;
        }

        /// <summary>
        /// Fills the splash labels from the loading page blocks; First throws if any of the three
        /// codes is missing, and the exception reaches the caller.
        /// </summary>
        public async Task SetLanguage()
        {
            var retVal = await ReturnContentBlocks("LoadingPage");


            if (retVal != null && retVal.Count > 0)
            {
                InfoText = retVal.First(f => f.Code == "LoadingPage-Info").Description;
                var versionText = retVal.First(f => f.Code == "LoadingPage-VersionText").Description;

                VersionText = string.Format("{0} {1}", versionText, "1.0.0.0");

                DevelopedBy = retVal.First(f => f.Code == "LoadingPage-DevelopedBy").Description;
            }
        }

        /// <summary>
        /// Goes to the main menu without any sync or version check.
        /// </summary>
        internal void NavigateToMainPage()
        {
            _navigationService.NavigateTo("MainMenuPage");
        }

        #endregion
    }
}
