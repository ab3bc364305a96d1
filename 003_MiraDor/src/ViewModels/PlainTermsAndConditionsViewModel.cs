/*
 * Drives the plain terms screen: it holds the terms, accept and decline texts for binding and
 * handles the two choices. Accepting opens the splash page with the TermsAndConditionsAccepted
 * sync type. Declining checks the stored local application settings and either opens the main menu
 * or asks a platform service to exit the app. Both commands report themselves not executable while
 * IsLoading is true.
 */
using GalaSoft.MvvmLight.Command;
using MiraDor.Repository;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace MiraDor.ViewModels
{
    public class PlainTermsAndConditionsViewModel : BaseViewModel
    {
        #region Variables
        string _termsText;
        string _acceptText;
        string _declineText;
        #endregion

        #region Constructor
        public PlainTermsAndConditionsViewModel(Interfaces.IAppNavigationService navigationService) : base(navigationService)
        {
            OnAcceptCommand = new RelayCommand(OnAcceptCommandHandler, () => !IsLoading);
            OnDeclineCommand = new RelayCommand(OnDeclineCommandHandler, () => !IsLoading);
        }
        #endregion

        #region Properties
        #region Commands
        public System.Windows.Input.ICommand OnDeclineCommand { get; set; }
        public System.Windows.Input.ICommand OnAcceptCommand { get; set; }
        #endregion
        #region Properties
        public string TermsText { get { return _termsText; } set { if (_termsText != value) { _termsText = value; RaisePropertyChanged(() => TermsText); } } }
        public string AcceptText { get { return _acceptText; } set { if (_acceptText != value) { _acceptText = value; RaisePropertyChanged(() => AcceptText); } } }
        public string DeclineText { get { return _declineText; } set { if (_declineText != value) { _declineText = value; RaisePropertyChanged(() => DeclineText); } } }
        #endregion
        #endregion

        #region Methods
        private async void OnAcceptCommandHandler()
        {
            _navigationService.NavigateTo("SplashPage", SplashViewModel.SyncType.TermsAndConditionsAccepted);
        }
        /// <summary>
        /// Declining with at least one stored settings row leads to the main menu. With none, or a
        /// null result, the app is closed through the ICleanService resolved by DependencyService.
        /// </summary>
        private async void OnDeclineCommandHandler()
        {
            try
            {
                LocalApplicationSettingsRepository localApplicationSettingsRepository = await LocalApplicationSettingsRepository.CreateAsync();
                var localSettingsList = new List<Model.LocalApplicationSettings>();
                localSettingsList = await localApplicationSettingsRepository.GetAll();
                if (localSettingsList != null && localSettingsList.Count > 0)
                {
                    _navigationService.NavigateTo("MainMenuPage");
                }
                else
                {
                    Xamarin.Forms.DependencyService.Get<Interfaces.ICleanService>().ExitApp();
                }
            }
            catch (Exception ex)
            {
                // If reading the settings fails, no navigation happens and the message goes to
                // NotifyError.
                NotifyError(ex.Message);
            }
        }
        #endregion
    }
}
