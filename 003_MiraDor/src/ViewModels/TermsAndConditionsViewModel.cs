/*
 * Backs the terms and conditions page: the constructor sets header and footer images and
 * visibility flags, and BindLocalLanguage fills the header and main text from the page's content
 * blocks.
 */
using System;
using System.Threading.Tasks;
using MiraDor.Interfaces;
using System.Linq;

namespace MiraDor.ViewModels
{
    public class TermsAndConditionsViewModel : BaseViewModel
    {
        public TermsAndConditionsViewModel(IAppNavigationService navigationService) : base(navigationService)
        {
            HeaderImage = "terms_header.png";
            FooterHomeImage = "footer_home.png";
            IsBackButtonVisible = true;
            IsSecondHeaderVisible = false;
        }


        private string _mainText { get; set; }

        public string MainText
        {
            get => _mainText;
            set
            {
                if (_mainText != value)
                {
                    _mainText = value;
                    RaisePropertyChanged(() => MainText);
                }
            }
        }


        internal async Task BindLocalLanguage()
        {
            try
            {
                var retVal = await ReturnContentBlocks("TermsAndConditionsPage");

                if (retVal != null && retVal.Count > 0)
                {
                    // First throws when the header or main-text code is missing; the catch shows
                    // an error, and a missing header leaves both texts unset.
                    HeaderText = retVal.First(f => f.Code == "TermsAndConditionsPage-Header").Description;

                    MainText = retVal.First(f => f.Code == "TermsAndConditionsPage-MainText").Description;
                }
                    
            }
            catch (Exception e)
            {
                NotifyError(e.Message);
            }
            finally
            {
                // Hides the extra panel whether loading succeeded or failed.
                IsExtraPanelVisible = false;
            }
        }
    }
}
