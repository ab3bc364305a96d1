/*
 * Backs a refrigerant help page: it shows the selected model's help text, fills the header and
 * continue-button labels from content blocks fetched for this page's code, and on continue passes
 * the same selected model on to the model selection page. LoadData is expected to run before the
 * page shows; it raises IsLoading during the fetch and hides the extra panel however it ends.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using MiraDor.Interfaces;
using Xamarin.Forms;

namespace MiraDor.ViewModels
{
    public class RefrigerantHelpViewModel : BaseViewModel
    {
        #region Private Members

        #endregion

        public RefrigerantHelpViewModel(IAppNavigationService navigationService) 
            : base(navigationService)
        {
            HeaderImage = "search.png";
            FooterHomeImage = "footer_home.png";
            IsBackButtonVisible = true;
            OnContinueCommand = new RelayCommand(OnContinueCommandHandler);
        }

        #region Public Properties

        #region Help Text

        private string _continueButtonText;
        private string _modelHelp;


        public string ModelHelp
        {
            get => _modelHelp;
            set
            {
                // Returning on an equal value means no PropertyChanged event is raised when
                // nothing changed.
                if (_modelHelp == value)
                {
                    return;
                }

                _modelHelp = value;
                RaisePropertyChanged(() => ModelHelp);
            }
        }

        public string ContinueButtonText
        {
            get => _continueButtonText;
            set
            {
                if (_continueButtonText == value)
                {
                    return;
                }

                _continueButtonText = value;
                RaisePropertyChanged(() => ContinueButtonText);
            }
        }
        #endregion Help Text

        #region Commands

        public ICommand OnContinueCommand { get; set; }
        #endregion Commands




        #endregion Public Properties

        #region Public Methods

        public async Task LoadData()
        {
            IsLoading = true;
            try
            {
                // The help text comes from the selected model rather than the content blocks, so
                // it is set even when no blocks come back.
                ModelHelp = SelectedModelDetail.HelpText; 

                var Content = await ReturnContentBlocks("RefrigerantHelpPage");

                // Labels are only touched when blocks exist; a null or empty result leaves the
                // previous header and button text as they were.
                if (Content!= null && Content.Count > 0)
                {
                    // First throws when no block has this code, so a missing header block skips
                    // the button text too and ends in NotifyError.
                    HeaderText= Content.First(f => f.Code == "RefrigerantHelpPage-HeaderText").Description;
                    ContinueButtonText = Content.First(f => f.Code == "RefrigerantHelpPage-ContinueText").Description;
                }
            }
            catch (Exception e)
            {
                NotifyError(e.Message);
            }
            finally
            {
                // Clearing the flag in finally keeps the loading state from sticking after an
                // error.
                IsLoading = false;
                IsExtraPanelVisible = false;
            }
        }
        #endregion Public Methods


        #region Private Methods
        

        #region Commands

        private void OnContinueCommandHandler()
        {
            try
            {
                // A failed navigation is reported through NotifyError instead of escaping the
                // command.
                _navigationService.NavigateTo("RefrigerantModelSelectionPage", SelectedModelDetail);
            }
            catch (Exception e)
            {
                NotifyError(e.Message);
            }
        }
        #endregion Commands


        #endregion Private Methods


    }
}
