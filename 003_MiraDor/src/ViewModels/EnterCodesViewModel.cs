/*
 * Lists the error codes of the model type in SelectedModelDetail, filters them by search text, and
 * opens the description page for a chosen code. LoadData fetches the list, keeps it as
 * FullErrorList, shows it as ErrorList, then pulls the page texts from content blocks. Each search
 * filters FullErrorList into a new ErrorList, so the full list survives. After each search the
 * instruction text and colors switch between a normal state and a not-found state. Errors while
 * loading, searching or selecting appear as error toasts, and every path closes the extra panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using MiraDor.Helpers;
using MiraDor.Interfaces;
using MiraDor.Model;
using MiraDor.Repository;
using MiraDor.Service.Models;
using Xamarin.Forms;

namespace MiraDor.ViewModels
{
    public class EnterCodesViewModel : BaseViewModel
    {

        /// <summary>
        /// Unfiltered list from the last load; every search filters from this list.
        /// </summary>
        private List<DisplayHelper> FullErrorList
        { 
            get;
            set;
        }

        private List<DisplayHelper> _errorList;
        public List<DisplayHelper> ErrorList
        {
            get
            { 
                return _errorList;
            }
            set
            {

                if (_errorList != value)
                {
                    _errorList = value;
                    RaisePropertyChanged(() => ErrorList);
                }
            }
        }

        public string _searchText;

        public string SearchText
        {
            get
            {
                return _searchText;
            }
            set
            {

                if (_searchText != value)
                {
                    _searchText = value;
                    RaisePropertyChanged(() => SearchText);
                }
            }
        }

        private string _searchPlaceHolderText;

        public string SearchPlaceHolderText
        {
            get
            {
                return _searchPlaceHolderText;
            }
            set
            {

                if (_searchPlaceHolderText != value)
                {
                    _searchPlaceHolderText = value;
                    RaisePropertyChanged(() => SearchPlaceHolderText);
                }
            }
        }

        private string _instructionText;

        public string InstructionText
        {
            get
            {
                return _instructionText;
            }
            set
            {

                if (_instructionText != value)
                {
                    _instructionText = value;
                    RaisePropertyChanged(() => InstructionText);
                }
            }
        }

        private Color _instructionTextBackgroundColor;

        /// <summary>
        /// Unlike most setters here, this raises PropertyChanged on every assignment, even when the
        /// color is unchanged.
        /// </summary>
        public Color InstructionTextBackgroundColor
        {
            get
            {
                return _instructionTextBackgroundColor;
            }
            set
            {

                _instructionTextBackgroundColor = value;

                _instructionTextBackgroundColor = value;
                RaisePropertyChanged(() => InstructionTextBackgroundColor);
            }
        }

        private Color _instructionTextForegroundColor;

        public Color InstructionTextForegroundColor
        {
            get
            {
                return _instructionTextForegroundColor;
            }
            set
            {

                _instructionTextForegroundColor = value;

                _instructionTextForegroundColor = value;
                RaisePropertyChanged(() => InstructionTextForegroundColor);
            }
        }

        /// <summary>
        /// Texts taken from content blocks and kept so a search can switch between the normal
        /// instruction and the not-found message.
        /// </summary>
        private string _localInstructionText;
        private string _codeNotFoundText;

#region Commands

        public ICommand OnSelectCommand { get; set; }
        public ICommand OnSearchCommand { get; set; }

#endregion

        public EnterCodesViewModel(IAppNavigationService navigationService) : base(navigationService)
        {
            HeaderImage = "search.png";
            FooterHomeImage = "footer_home.png";
            FooterHomeTextColor = Color.FromHex("#DB271F");
            IsBackButtonVisible = true;
            // Both commands report that they cannot execute while IsLoading is true.
            OnSelectCommand = new RelayCommand<int>(OnSelectCommandHandler, (parameter) => !IsLoading);
            OnSearchCommand = new RelayCommand(OnSearchCommandHandler, () => !IsLoading);
        }
        /// <summary>
        /// Loads the error codes of the selected model type
        /// </summary>
        /// <returns>The data.</returns>
        internal async Task LoadData()
        {

            try
            {
                SearchText = string.Empty;

                // Throws if SelectedModelDetail is null; the catch below turns that into an error
                // toast.
                var errorList = await(await ErrorCodesRepository.CreateAsync()).GetErrorCodes(SelectedModelDetail.ModelTypeID);
                //save a copy of the full list
                FullErrorList = errorList;
                ErrorList = errorList;
                // Colors come from the app resources "BackgroundColor" and "FontColor". A missing
                // key makes the cast throw, which the catch handles.
                InstructionTextBackgroundColor = (Color)Application.Current.Resources["BackgroundColor"];
                InstructionTextForegroundColor = (Color)Application.Current.Resources["FontColor"];

                // SetLanguage runs inside this try, so a missing content block also ends as an
                // error toast.
                await SetLanguage();

            }
            catch (Exception e)
            {
                NotifyError(e.Message);
            }
            finally
            {
                IsExtraPanelVisible = false;
            }
        }

		public async void OnSearchCommandHandler()
		{
			try
			{

				// An empty or null search reloads the data, which also sets SearchText to empty.
				// The filter below then matches every item, since every string contains "".
				if (string.IsNullOrEmpty(SearchText))
				{
					await LoadData();
				}
				if (FullErrorList != null && FullErrorList.Count > 0)
				{
					// Case-insensitive substring match, tried again with spaces removed from both
					// sides. For example, the search "e 1" becomes "e1" and matches the
					// description "E1 Sensor fault".
					List<DisplayHelper> returnList = FullErrorList.Where(
						f => f.Description.ToLower().Contains(SearchText.ToLower())
							|| f.Description.Replace(" ", "").ToLower().Contains(SearchText.Replace(" ", "").ToLower())).ToList();

					ErrorList = returnList;

					if (ErrorList != null && ErrorList.Count > 0)
					{
						InstructionText = _localInstructionText;
						InstructionTextBackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["BackgroundColor"];
						InstructionTextForegroundColor = (Color)Xamarin.Forms.Application.Current.Resources["FontColor"];
					}
					else
					{
						// With no match, the not-found text is shown on the DropDownBackColor
						// background in white.
						InstructionText = _codeNotFoundText;
						InstructionTextBackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["DropDownBackColor"];
						InstructionTextForegroundColor = Color.White;
					}
				}
			}
			catch (Exception e)
			{
				NotifyError(e.Message);
			}
			finally
			{
				IsExtraPanelVisible = false;
			}
		}

        /// <summary>
        /// Wraps the chosen ID in a one-item list, which is the navigation parameter for the
        /// description page.
        /// </summary>
        private void OnSelectCommandHandler(int obj)
        {

            try
            {

                List<int> displayList = new List<int>();
                displayList.Add(obj);

                _navigationService.NavigateTo("ErrorDescriptionPage", displayList);
            }
            catch (Exception e)
            {
                NotifyError(e.Message);
            }
            finally
            {
                IsExtraPanelVisible = false;
            }
        }

        /// <summary>
        /// Reads the page's content blocks. First throws if any expected Code is missing. The
        /// second header joins the model description and a label, e.g. "Model A : Codes". When no
        /// blocks come back, the texts stay as they were.
        /// </summary>
        private async Task SetLanguage()
        {
            var cbList = await ReturnContentBlocks("EnterErrorCodePage");

            if (cbList != null && cbList.Count > 0)
            {
                HeaderText = cbList.First(f => f.Code == "EnterErrorCodePage-Header").Description;
                SearchPlaceHolderText = cbList.First(f => f.Code == "EnterErrorCodePage-PlaceHolderText").Description;
                _localInstructionText = cbList.First(f => f.Code == "EnterErrorCodePage-Instruction").Description;
                InstructionText = _localInstructionText;
                _codeNotFoundText = cbList.First(f => f.Code == "EnterErrorCodePage-CodeNotFound").Description;
                SecondHeaderText = SelectedModelDetail.Description + " : " + cbList.First(f => f.Code == "EnterErrorCodePage-SecondHeader").Description;
                IsSecondHeaderVisible = true;
            }
        }
    }
}
