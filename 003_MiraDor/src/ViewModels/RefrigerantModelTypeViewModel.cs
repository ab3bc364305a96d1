/*
 * Lists the model types that apply to refrigerants and routes the user when one is selected.
 * LoadData sets the header text and fills ModelTypesList. Selecting an item loads that type's
 * details and stores the first one in SelectedModelDetail. It then navigates with that detail to
 * the help page when it has help text, otherwise straight to the model selection page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using MiraDor.Interfaces;
using MiraDor.Repository;

namespace MiraDor.ViewModels
{
	public class RefrigerantModelTypeViewModel : BaseViewModel
    {
        public RefrigerantModelTypeViewModel(IAppNavigationService navigationService) : base(navigationService)
        {
	        HeaderImage = "search.png";
	        FooterHomeImage = "footer_home.png";
	        IsBackButtonVisible = true;

	        // Starts with an empty list so the view binds to a non-null list before LoadData
	        // completes.
	        ModelTypesList = new List<DisplayHelper>();

            // The command is blocked while IsLoading is true, and its parameter is the model type
            // ID.
            OnItemSelectedCommand = new RelayCommand<int>(OnItemSelectedCommandHandler, parameter => !IsLoading);
        }

        private List<DisplayHelper> _modelTypesList;
        public List<DisplayHelper> ModelTypesList
        {
            get => _modelTypesList;
            set
            {
                if (_modelTypesList == value) return;

                _modelTypesList = value;
                RaisePropertyChanged(() => ModelTypesList);
            }
        }

        public ICommand OnItemSelectedCommand { get; set; }

        public async Task LoadData()
        {
	        IsLoading = true;

	        try
	        {
                var contentBlocks = await ReturnContentBlocks("RefrigerantModelTypePage");

		        if (contentBlocks != null && contentBlocks.Count > 0)
		        {
			        HeaderText = contentBlocks.First(f => f.Code == "RefrigerantModelTypePage-HeaderText").Description;
		        }
		        
		        var modelTypes = await (await ModelTypesRepository.CreateAsync()).GetModelTypesApplicableToRefrigerant();

                ModelTypesList = modelTypes;
	        }
	        catch (Exception ex)
	        {
				NotifyError(ex.Message);
	        }
	        finally
	        {
				IsLoading = false;
				// This runs even after an error, so a failed load does not leave the selection
				// command disabled.
				IsExtraPanelVisible = false;
	        }
        }
        
        private async void OnItemSelectedCommandHandler(int obj)
        {
	        try
	        {
		        var result = await (await ModelTypeDetailsRepository.CreateAsync()).GetModelTypeDetail(obj);

		        SelectedModelDetail = result != null ? result.First() : null;
		        
		        // Non-empty HelpText routes through the help page first, while null or empty
		        // HelpText goes directly to model selection.
		        _navigationService.NavigateTo(!string.IsNullOrEmpty(SelectedModelDetail.HelpText) ?
				    "RefrigerantHelpPage" : "RefrigerantModelSelectionPage",
				    SelectedModelDetail);
	        }
	        catch (Exception ex)
	        {
                NotifyError(ex.Message);
	        }
        }
    }
}
