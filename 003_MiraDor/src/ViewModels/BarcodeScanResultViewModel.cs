/*
 * Backs the page shown after a barcode scan, keyed by the model name held in ServiceCode. LoadData
 * first fills the localized texts, then looks the model up and sets CalculationPossible, which
 * decides whether the refrigerant calculation is offered. Two commands, enabled only while
 * IsLoading is false, navigate onward. One goes to the PCB types of the model's type and raises
 * DisplayAlertHandler when none is found; the other goes to refrigerant model confirmation.
 * ServiceCode must be set before LoadData or either command runs, since every lookup uses it.
 */
using GalaSoft.MvvmLight.Command;
using MiraDor.Helpers;
using MiraDor.Interfaces;
using MiraDor.Model;
using MiraDor.Repository;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace MiraDor.ViewModels
{
    public class BarcodeScanResultViewModel : BaseViewModel
    {
        #region Fields
        private string _barcodeScanResult;
        private string _calculateRefrigerantText;
        private bool _calculationPossible;
        private string _serviceCode;
        private string _viewErrorCodesText;
        #endregion

        #region Constructor

        public BarcodeScanResultViewModel(IAppNavigationService navigationService) : base(navigationService)
        {
            HeaderImage = "search.png";
            FooterHomeImage = "footer_home.png";
            FooterHomeTextColor = Color.FromHex("#DB271F");
            IsBackButtonVisible = true;
            IsSecondHeaderVisible = false; 
            // RelayCommand evaluates the lambda when asked whether it can execute, so both
            // commands report themselves disabled while IsLoading is true.
            OnSelectionCommand = new RelayCommand(OnSelectionCommandHandler, () => !IsLoading);
            OnRefrigerantCommand = new RelayCommand(OnRefrigerantCommandHandler, () => !IsLoading);
        }
        #endregion

        #region Public Properties
        public ICommand OnSelectionCommand { get; set; }

        public ICommand OnRefrigerantCommand { get; set; }
        
        public string BarcodeScanResult
        {
            get
            {
                return _barcodeScanResult;
            }
            set
            {
                if (_barcodeScanResult != value)
                {
                    _barcodeScanResult = value;
                    RaisePropertyChanged(() => BarcodeScanResult);
                }
            }
        }

        public string ServiceCode
        {
            get
            {
                return _serviceCode;
            }
            set
            {
                if (_serviceCode != value)
                {
                    _serviceCode = value;
                    RaisePropertyChanged(() => ServiceCode);
                }
            }
        }

        public string ViewErrorCodesText
        {
            get
            {
                return _viewErrorCodesText;
            }
            set
            {
                if (_viewErrorCodesText != value)
                {
                    _viewErrorCodesText = value;
                    RaisePropertyChanged(() => ViewErrorCodesText);
                }
            }
        }

        public string CalculateRefrigerantText
        {
            get
            {
                return _calculateRefrigerantText;
            }
            set
            {
                if (_calculateRefrigerantText != value)
                {
                    _calculateRefrigerantText = value;
                    RaisePropertyChanged(() => CalculateRefrigerantText);
                }
            }
        }

        public bool CalculationPossible
        {
            get
            {
                return _calculationPossible;
            }
            set
            {
                if (_calculationPossible != value)
                {
                    _calculationPossible = value;
                    RaisePropertyChanged(() => CalculationPossible);
                }
            }
        }

        /// <summary>
        /// Filled by SetLanguage, so LoadData must have run before the selection command can show a
        /// localized not-found alert.
        /// </summary>
        public string ModelNotFoundErrorText { get; set; }
        public string OKText { get; set; }

        //Event handlers
        public event EventHandler<string> DisplayAlertHandler;
        #endregion

        #region Public Methods
        /// <summary>
        /// SetLanguage runs first so the texts are set even when the model is unknown. If a content
        /// code is missing, its exception skips the rest, and CalculationPossible keeps its
        /// previous value.
        /// </summary>
        internal async Task LoadData()
        {
            try
            {
                await SetLanguage();
                var modelTypesRepository = await ModelTypesRepository.CreateAsync();
                var modelsRepository = await ModelsRepository.CreateAsync();
                var repo = await ModelPipeChargesRepository.CreateAsync();

                var refrigerantApplicableModelTypes = await modelTypesRepository.GetModelTypesApplicableToRefrigerant();
                // Looked up without await, unlike the repository calls around it. A null result
                // ends the method early, so CalculationPossible is not changed for an unknown
                // model.
                var model = modelsRepository.GetModelFromModelName(ServiceCode);

                //Check if model exists first
                if (model == null)
                    return;

                var modelPipeCharges = await repo.GetModelPipeCharges(model.ID);

                var isRefrigerantIncluded = refrigerantApplicableModelTypes.Any(t => t.ID == model?.ModelTypeID);
                // Calculation needs the model's type to be refrigerant-applicable, plus either
                // stored pipe charges or a positive outdoor capacity. Example: an applicable type
                // with no pipe charges and capacity 0 gives false. The same with capacity 5 gives
                // true. A type outside the list gives false regardless.
                var useCalculator = isRefrigerantIncluded && ((modelPipeCharges.Any()) || ((model?.OutdoorUnitCapacity > 0)));
                CalculationPossible = useCalculator;
            }
            catch (Exception ex)
            {
                NotifyError(ex.Message);
            }
        }

        /// <summary>
        /// Every listed code must exist in the page's blocks, because First throws otherwise. An
        /// empty or null block list leaves all texts untouched.
        /// </summary>
        private async Task SetLanguage()
        {
            var contentBlocks = await ReturnContentBlocks("BarcodeScanResultPage");
            if (contentBlocks != null && contentBlocks.Count > 0)
            {
                HeaderText = contentBlocks.First(f => f.Code == "BarcodeScanResultPage-Header").Description;
                ModelNotFoundErrorText = contentBlocks.First(f => f.Code == "BarcodeScanResultPage-ModelNotFoundErrorText").Description;
                OKText = contentBlocks.First(f => f.Code == "BarcodeScanResultPage-OK").Description;
                ViewErrorCodesText = contentBlocks.First(f => f.Code == "BarcodeScanResultPage-ButtonText").Description;
                CalculateRefrigerantText = contentBlocks.First(f => f.Code == "BarcodeScanResultPage-CalculateRefrigerantText").Description;
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Being async void, any exception escaping here would not reach a caller, so the try/catch
        /// routes it to NotifyError. Only the first model type detail found is passed to
        /// PCBTypesPage. An empty or null result raises DisplayAlertHandler with a null sender and
        /// the localized not-found text.
        /// </summary>
        private async void OnSelectionCommandHandler()
        {
            try
            {
                var modelsRepository = await ModelsRepository.CreateAsync();
                var result = await modelsRepository.GetModelTypeDetailFromModelName(ServiceCode);
                if (result != null && result.Count > 0)
                {
                    var modelTypeDetail = result.First();
                    _navigationService.NavigateTo("PCBTypesPage", modelTypeDetail);
                }
                else
                    DisplayAlertHandler?.Invoke(null, ModelNotFoundErrorText);
            }
            catch (Exception ex)
            {
                NotifyError(ex.Message);
            }
        }

        private async void OnRefrigerantCommandHandler()
        {
            try
            {
                var modelsRepository = await ModelsRepository.CreateAsync();
                var model = modelsRepository.GetModelFromModelName(ServiceCode);
                // The model found for ServiceCode is handed to the confirmation page as its
                // navigation parameter.
                _navigationService.NavigateTo("RefrigerantModelConfirmationPage", model);
            }
            catch (Exception ex)
            {
                NotifyError(ex.Message);
            }     
        }
        #endregion
    }
}
