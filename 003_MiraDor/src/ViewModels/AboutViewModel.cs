/*
 * Supplies the About page's localized header and version label. The constructor sets the page
 * chrome. SetLanguage must run before the text is shown: it reads the "AboutPage" content blocks
 * and joins the version label with the version stored in the first local application settings
 * record into ApplicationVersion. Failures at any step are reported through NotifyError instead of
 * being thrown.
 */
using GalaSoft.MvvmLight.Command;
using MiraDor.Helpers;
using MiraDor.Interfaces;
using MiraDor.Model;
using MiraDor.Repository;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MiraDor.ViewModels
{
    public class AboutViewModel : BaseViewModel
    {
        #region Fields
        private string _applicationVersion;
        #endregion

        public AboutViewModel(IAppNavigationService navigationService) : base(navigationService)
        {
            HeaderImage = "about_header.png";
            FooterHomeImage = "footer_home.png";
            FooterHomeTextColor = Color.FromHex("#DB271F");
            IsBackButtonVisible = true;
            IsSecondHeaderVisible = false;
        }

        public async Task SetLanguage()
        {
            try
            {
                var contentBlocks = await ReturnContentBlocks("AboutPage");
                if(contentBlocks != null && contentBlocks.Count > 0)
                {
                    // First throws when a code is missing from the blocks. The catch below turns
                    // that into an error message, and the remaining texts stay unset.
                    HeaderText = contentBlocks.First(f => f.Code == "AboutPage-Header").Description;
                    var versionText = contentBlocks.First(f => f.Code == "AboutPage-VersionText").Description;
                    var versionNumber = string.Empty;

                    var localSettings = await (await LocalApplicationSettingsRepository.CreateAsync()).GetAll();
                    if (localSettings != null && localSettings.Count > 0)
                        versionNumber = localSettings.First().ApplicationVersion;

                    // Example: label "Version" and stored version "2.1" give "Version 2.1". With
                    // no settings record, the result is the label followed by a trailing space.
                    ApplicationVersion = $"{versionText} {versionNumber}";
                }
            }
            catch(Exception ex)
            {
                NotifyError(ex.Message);
            }
        }

        public string ApplicationVersion
        {
            get
            {
                return _applicationVersion;
            }
            set
            {
                if (_applicationVersion != value)
                {
                    _applicationVersion = value;
                    RaisePropertyChanged(() => ApplicationVersion);
                }
            }
        }
    }
}
