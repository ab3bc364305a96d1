/*
 * Drives a searchable list of refrigerant models for the selected model type. LoadData fetches the
 * page text and the models for SelectedModelDetail.ModelTypeID, keeps the unfiltered list in
 * _completeList and shows it through ModelsList. Each change to SearchTerms rebuilds ModelsList
 * from _completeList. Selecting an item loads that model by ID and navigates to the confirmation
 * page with it. IsLoading is true while LoadData runs and blocks the selection command.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using MiraDor.Interfaces;
using MiraDor.Repository;

namespace MiraDor.ViewModels
{
	public class RefrigerantModelSelectionViewModel : BaseViewModel
    {
	    public RefrigerantModelSelectionViewModel(IAppNavigationService navigationService) : base(navigationService)
	    {
		    HeaderImage = "search.png";
		    FooterHomeImage = "footer_home.png";
		    FooterHomeTextColor = Xamarin.Forms.Color.FromHex("#DB271F");
		    IsBackButtonVisible = true;
		    
		    // The command takes the model ID as its parameter and reports that it cannot execute
		    // while IsLoading is true.
		    OnItemSelectedCommand = new RelayCommand<int>(OnItemSelectedCommandHandler, parameter => !IsLoading);
	    }

	    public ICommand OnItemSelectedCommand { get; set; }
	    
	    /// <summary>
	    /// Holds the unfiltered models from the last LoadData; it is null before that, so a search
	    /// typed earlier leaves ModelsList null.
	    /// </summary>
	    private List<DisplayHelper> _completeList;

	    private List<DisplayHelper> _modelsList;
		public List<DisplayHelper> ModelsList
		{
			get => _modelsList;
			set
			{
				// This compares references, so assigning the same list instance again raises no
				// notification.
				if (_modelsList == value) return;

				_modelsList = value;
                RaisePropertyChanged(() => ModelsList);
			}
		}
		
		private string _searchPlaceholderText;
		public string SearchPlaceholderText
		{
			get => _searchPlaceholderText;
			set
			{
				if (_searchPlaceholderText == value) return;

				_searchPlaceholderText = value;
                RaisePropertyChanged(() => SearchPlaceholderText);
			}
		}
		
		private string _searchTerms;
		public string SearchTerms
		{
			get => _searchTerms;
			set
			{
				if (_searchTerms == value) return;

				_searchTerms = value;
                
                if (!string.IsNullOrWhiteSpace(_searchTerms))
                { 
                    // Matching is a case-insensitive substring test using the current culture,
                    // with only the search terms trimmed; whitespace-only input shows the complete
                    // list. Terms typed before LoadData has the list are applied by LoadData.
                    ModelsList = _completeList?.Where(t => t.Description
					    .ToLower(CultureInfo.CurrentCulture)
					    .Contains(_searchTerms.ToLower(CultureInfo.CurrentCulture).Trim())).ToList();
                }
                else
                {
	                ModelsList = _completeList;
                }

				RaisePropertyChanged(() => SearchTerms);
			}
		}
	   
	    public async Task LoadData()
	    {
		    IsLoading = true;

		    try
		    {
                var contentBlocks = await ReturnContentBlocks("RefrigerantModelSelectionPage");

			    if (contentBlocks != null && contentBlocks.Count > 0)
			    {
				    // First throws if a code is missing, which skips the rest of the load and
				    // reports the error through the catch block.
				    HeaderText = contentBlocks.First(f => f.Code == "RefrigerantModelSelectionPage-HeaderText").Description;
				    SearchPlaceholderText = contentBlocks.First(f => f.Code == "RefrigerantModelSelectionPage-SearchPlaceholderText").Description;
				    // The selected model type's description is inserted into the configured text's
				    // format placeholder, using invariant culture formatting.
				    SecondHeaderText = string.Format(CultureInfo.InvariantCulture, contentBlocks.First(f => f.Code == "RefrigerantModelSelectionPage-SecondHeaderText").Description, SelectedModelDetail.Description);
			    }

			    IsSecondHeaderVisible = true;

			    var models = await (await ModelsRepository.CreateAsync()).GetModelsForRefrigerant(SelectedModelDetail.ModelTypeID);

			    ModelsList = models;
				_completeList = models;

				// The setter returns early on an unchanged value, so clearing and then restoring
				// the terms reruns the filter on the new list. For example, "r32" typed during
				// loading first restores the full list, then filters it.
				var tmp = SearchTerms;
				SearchTerms = null;
				SearchTerms = tmp;
		    }
		    catch (Exception ex)
		    {
			    NotifyError(ex.Message);
		    }
		    finally
		    {
			    IsLoading = false;
			    // This runs on success and on failure, so the selection command is enabled again
			    // even after an error.
			    IsExtraPanelVisible = false;
		    }
	    }

        /// <summary>
        /// The handler is async void, so failures must be caught here. Errors go to NotifyError,
        /// and no navigation happens.
        /// </summary>
        private async void OnItemSelectedCommandHandler(int modelID)
        {
	        try
	        {
		        var model = await (await ModelsRepository.CreateAsync()).Get(modelID);
		        
		        _navigationService.NavigateTo("RefrigerantModelConfirmationPage", model);
	        }
	        catch (Exception ex)
	        {
		        NotifyError(ex.Message);
	        }
        }
    }
}
