/*
 * Shows the error descriptions for a list of error code IDs: LoadData first loads the page texts
 * through SetLanguage, then fetches the descriptions for the comma-joined IDs, reformats each one
 * and publishes the list.
 */
using GalaSoft.MvvmLight.Command;
using MiraDor.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace MiraDor.ViewModels
{
    /// <summary>
    /// Error Description View model
    /// </summary>
    public class ErrorDescriptionViewModel : BaseViewModel
    {
        #region Private properties
        private string _descriptionHeader;
        private List<ErrorDisplayHelper> _errorDescriptionList;
        #endregion

        #region Public properties
        /// <summary>
        /// Must be set before LoadData runs; its IDs are joined into the repository query.
        /// </summary>
        public List<int> ErrorCodeIDList { get; set; }
        #endregion

        public List<ErrorDisplayHelper> ErrorDescriptionList
        {
            get
            {
                return _errorDescriptionList;
            }
            set
            {
                if(_errorDescriptionList != value)
                {
                    _errorDescriptionList = value;
                    RaisePropertyChanged(() => ErrorDescriptionList);
                }
            }
        }

        #region constructors
        public ErrorDescriptionViewModel(Interfaces.IAppNavigationService navigationService)
        : base(navigationService)
        {
            HeaderImage = "search.png";
            FooterHomeImage = "footer_home.png";
            FooterHomeTextColor = Color.FromHex("#DB271F");
            IsSecondHeaderVisible = false;
            IsBackButtonVisible = true;
            ErrorDescriptionList = new List<ErrorDisplayHelper>();
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Runs as async void, so callers cannot await it; failures are reported through
        /// NotifyError.
        /// </summary>
        internal async void LoadData()
        {
            try
            {
                await SetLanguage();
                var repo = await ErrorCodeDetailsRepository.CreateAsync();
                // Example: IDs 4 and 9 give "4,9"; string.Join throws on a null list, and the
                // catch reports it.
                var idString = string.Join(",", ErrorCodeIDList);
                var errorList = await repo.GetErrorDescriptionList(idString);
                char bulletVal = Convert.ToChar(149);
                string bullet = bulletVal.ToString();
                foreach (var item in errorList)
                {
                    // Example: the header "Error" and the code "E12" give "Error : E12";
                    // _descriptionHeader is set only when SetLanguage finds content blocks.
                    item.Code = string.Format("{0} : {1}", _descriptionHeader, item.Code);
                    // Each character with code 149 becomes a line break followed by a bullet, so
                    // listed points appear one per line.
                    item.Description = item.Description.Replace(bullet, "\n•");
                }
                ErrorDescriptionList = errorList;
            }
            catch (Exception ex)
            {
                NotifyError(ex.Message);
            }
            finally
            {
                IsExtraPanelVisible = false;
            }
        }

        private async System.Threading.Tasks.Task SetLanguage()
        {
            var results = await ReturnContentBlocks("ErrorCodeDetailPage");
            if (results != null && results.Count > 0)
            {
                HeaderText = results.First(f => f.Code == "ErrorCodeDetailPage-Header").Description;
                // First throws when either code is missing, and the exception reaches the catch in
                // LoadData.
                _descriptionHeader = results.First(f => f.Code == "ErrorCodeDetailPage-DescriptionHeader").Description;
            }
        }
        #endregion
    }
}
