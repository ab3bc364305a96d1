/*
 * Lists the PCB types of the model held in SelectedModelDetail and routes a selection onward.
 * LoadData reads the header and a label template from content blocks and shows the model's
 * description as a second header. It then rewrites each non-zero entry's description through that
 * template before publishing the list. Selecting ID 0 opens the code entry page with just the
 * model. Any other ID loads that PCB type and opens the error code identification page with a
 * ModelAndPCBType pairing both.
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
    public class PCBTypesViewModel : BaseViewModel
    {
        #region Variables
        List<DisplayHelper> _pCBTypesList;
        #endregion

        #region Constructor
        public PCBTypesViewModel(Interfaces.IAppNavigationService navigationService) : base(navigationService)
        {
            HeaderImage = "search.png";
            FooterHomeImage = "footer_home.png";
            this.FooterHomeTextColor = Xamarin.Forms.Color.FromHex("#DB271F");

            IsBackButtonVisible = true;

            OnItemSelectedCommand = new RelayCommand<int>(pKey => OnItemSelectedCommandHandler(pKey), parameter => !IsLoading);
        }
        #endregion

        #region Methods
        public async Task LoadData()
        {
            IsLoading = true;
            try
            {
                string errorText = string.Empty;
                var PCBTypesPageText = await ReturnContentBlocks("PCBTypesPage");
                if (PCBTypesPageText != null && PCBTypesPageText.Count > 0)
                {
                    this.HeaderText = PCBTypesPageText.First(f => f.Code == "PCBTypesPage-Header").Description;

                    errorText = PCBTypesPageText.First(f => f.Code == "PCBTypesPage-PCBTypeText").Description;
                }

                // SelectedModelDetail must be set before LoadData runs; if it is null, this line
                // throws, the catch reports it, and PCBTypesList is left unset.
                this.SecondHeaderText = SelectedModelDetail.Description;
                this.IsSecondHeaderVisible = true;

                PCBTypeDetailsRepository pCBTypeDetailsRepository = await PCBTypeDetailsRepository.CreateAsync();
                List<DisplayHelper> lst = await pCBTypeDetailsRepository.GetPCBTypes(SelectedModelDetail.ModelTypeID);
                // Items are edited in place before the list is assigned, so bindings only ever see
                // the finished text. Entry 0 keeps its description; the others are lower-cased
                // into the template, so template "{0} board" with "Main" gives "main board".
                foreach(var item in lst)
                {
                    if(item.ID != 0)
                    {
                        item.Description = string.Format(errorText, item.Description.ToLower());
                    }
                }
                PCBTypesList = lst;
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
        /// ID 0 needs no PCB lookup and goes straight to code entry; any other ID is fetched first
        /// so the next page receives both the model and its PCB type.
        /// </summary>
        private async void OnItemSelectedCommandHandler(int pcbTypeID)
        {
            try
            {
                if (pcbTypeID == 0)
                {
                    _navigationService.NavigateTo("EnterCodesPage", SelectedModelDetail);
                }
                else
                {
                    PCBTypesRepository pCBTypesRepository = await PCBTypesRepository.CreateAsync();
                    PCBTypes pcbType = await pCBTypesRepository.Get(pcbTypeID);
                    ModelAndPCBType selModelPCBType = new ModelAndPCBType { ModelTypeDetail = SelectedModelDetail, PCBType = pcbType };
                    _navigationService.NavigateTo("ErrorCodeIdentificationPage", selModelPCBType);
                }
            }
            catch(Exception ex)
            {
                NotifyError(ex.Message);
            }
        }
        #endregion

        #region Properties
        public List<DisplayHelper> PCBTypesList { 
            get { return _pCBTypesList; } 
            set { 
                if(_pCBTypesList != value)
                {
                    _pCBTypesList = value;
                    RaisePropertyChanged(() => PCBTypesList);
                }
            } 
        }
        #endregion

        #region Commands
        public System.Windows.Input.ICommand OnItemSelectedCommand { get; set; }
        #endregion
    }
    /// <summary>
    /// Bundles the model detail and the PCB type so both travel together as one navigation
    /// parameter.
    /// </summary>
    public class ModelAndPCBType
    {
        public ModelTypeDetails ModelTypeDetail { get; set; }
        public PCBTypes PCBType { get; set; }
    }
}
