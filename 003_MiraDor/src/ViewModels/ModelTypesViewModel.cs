/*
 * Lists model types for selection and opens the PCB types page for the chosen one. LoadData sets
 * the header from the page's content blocks and replaces ModelTypesList with the repository
 * result. It keeps IsLoading true meanwhile, so the selection command's can-execute predicate
 * returns false. Selecting an ID loads that model type's details and passes the first one onward
 * as SelectedModelDetail.
 */
using GalaSoft.MvvmLight.Command;
using MiraDor.Model;
using MiraDor.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MiraDor.ViewModels
{
    public class ModelTypesViewModel : BaseViewModel
    {
        #region Variables
        List<DisplayHelper> _modelTypesList;
        #endregion

        #region Constructor
        public ModelTypesViewModel(Interfaces.IAppNavigationService navigationService) : base(navigationService)
        {
            HeaderImage = "search.png";
            FooterHomeImage = "footer_home.png";
            this.IsBackButtonVisible = true;

            // Starts with an empty list so bindings have a non-null source before LoadData
            // finishes.
            ModelTypesList = new List<DisplayHelper>();

            OnItemSelectedCommand = new RelayCommand<int>(pKey => OnItemSelectedCommandHandler(pKey), parameter => !IsLoading);
        }
        #endregion

        #region Methods
        public async Task LoadData()
        {
            IsLoading = true;
            try
            {
                var ModelTypesPageText = await ReturnContentBlocks("ModelTypesPage");
                if (ModelTypesPageText != null && ModelTypesPageText.Count > 0)
                {
                    HeaderText = ModelTypesPageText.First(f => f.Code == "ModelTypesPage-Header").Description;
                }

                ModelTypesRepository modelTypesRepository = await ModelTypesRepository.CreateAsync();
                // The whole list is replaced rather than edited, so the setter's reference check
                // raises one change notification for the new items.
                ModelTypesList = await modelTypesRepository.GetModelTypes();
            }
            catch (Exception ex)
            {
                NotifyError(ex.Message);
            }
            finally
            {
                IsLoading = false;
                IsExtraPanelVisible = false;
            }
        }
        /// <summary>
        /// As async void it can't be awaited, and an exception escaping it would not reach the
        /// command's caller, so the try/catch sends failures to NotifyError instead.
        /// </summary>
        private async void OnItemSelectedCommandHandler(int obj)
        {
            try
            {
                ModelTypeDetailsRepository modelTypeDetailsRepository = await ModelTypeDetailsRepository.CreateAsync();
                var returnedModels = await modelTypeDetailsRepository.GetModelTypeDetail(obj);
                if (returnedModels != null && returnedModels.Count > 0)
                {
                    // Only a returned detail opens the next page; without one the page stays.
                    SelectedModelDetail = returnedModels.First();
                    // SelectedModelDetail is set before navigating and is also sent as the
                    // navigation parameter; when several details come back, only the first is
                    // used.
                    _navigationService.NavigateTo("PCBTypesPage", SelectedModelDetail);
                }
            }
            catch (Exception ex)
            {
                NotifyError(ex.Message);
            }
        }
        #endregion

        #region Properties
        public List<DisplayHelper> ModelTypesList
        {
            get { return _modelTypesList; }
            set
            {
                if (_modelTypesList != value)
                {
                    _modelTypesList = value;
                    RaisePropertyChanged(() => ModelTypesList);
                }
            }
        }
        #endregion

        #region Commands
        public System.Windows.Input.ICommand OnItemSelectedCommand { get; set; }
        #endregion
    }
}
