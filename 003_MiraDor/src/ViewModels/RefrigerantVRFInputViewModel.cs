/*
 * Collects pipe lengths per pipe size for a VRF model chosen on an earlier page. The navigation
 * argument must be placed in ModelCalculationData before LoadData runs. LoadData uses it to look
 * up the model, its range's calculation factors and each factor's pipe size, then builds one row
 * per factor ordered by millimetre diameter. ValidateData sums the entered decimal lengths and
 * sets CanContinue when the sum is positive. The next command copies rows with a positive length
 * onto that same DTO and passes it to the calculation page.
 */
using GalaSoft.MvvmLight.Command;
using MiraDor.Interfaces;
using MiraDor.Model;
using MiraDor.Repository;
using MiraDor.Utils;
using MiraDor.Portable.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MiraDor.ViewModels
{
    public class RefrigerantVRFInputViewModel : BaseViewModel
    {
        #region Fields
        private bool _canContinue;
        string _errorNoLengths;
        string _errorNotANumber;
        /// <summary>
        /// Backs a HeaderText declared in this class, which hides the inherited one. Code holding
        /// this object as a BaseViewModel reads the base value instead.
        /// </summary>
        string _headerText;
        string _localHeader;

        private string _mainErrorMessage;
        private bool _mainErrorMessageVisible;
        /// <summary>
        /// Set from the data handed over by the indoor units page. LoadData reads its ModelID, and
        /// the next command adds the chosen pipe rows to it.
        /// </summary>
        private ModelCalculationDTO _modelCalculationData;
        private string _nextText;
        private ObservableCollection<PipeSizesWithLengthDTO> _pipeSizesWithLength;
        private string _metersText;

        #endregion

        #region Constructor
        public RefrigerantVRFInputViewModel(IAppNavigationService navigationService) : base(navigationService)
        {
            HeaderImage = "search.png";
            FooterHomeImage = "footer_home.png";
            FooterHomeTextColor = Color.FromHex("#DB271F");

            IsBackButtonVisible = true;

            OnNextCommand = new RelayCommand(OnNextCommandHandler);
        }
        #endregion Constructor

        #region Properties

        public ModelCalculationDTO ModelCalculationData
        {
            get { return _modelCalculationData; }
            set
            {
                if (_modelCalculationData == value) return;
                _modelCalculationData = value;
                RaisePropertyChanged(() => ModelCalculationData);
            }
        }

        public ObservableCollection<PipeSizesWithLengthDTO> PipeSizesWithLength
        {
            get { return _pipeSizesWithLength; }
            set
            {
                if (_pipeSizesWithLength == value) return;
                _pipeSizesWithLength = value;
                RaisePropertyChanged(() => PipeSizesWithLength);
            }
        }

        public string NextText
        {
            get { return _nextText; }
            set
            {
                if (_nextText == value) return;
                _nextText = value;
                RaisePropertyChanged(() => NextText);
            }
        }

        public string MetersText
        {
            get { return _metersText; }
            set
            {
                if (_metersText == value) return;
                _metersText = value;
                RaisePropertyChanged(() => MetersText);
            }
        }

        public String HeaderText
        {
            get { return _headerText; }
            set
            {
                if (_headerText == value) return;
                _headerText = value;
                RaisePropertyChanged(() => HeaderText);
            }
        }

        public String LocalHeader
        {
            get { return _localHeader; }
            set
            {
                if (_localHeader == value) return;
                _localHeader = value;
                RaisePropertyChanged(() => LocalHeader);
            }
        }

        public bool CanContinue
        {
            get { return _canContinue; }
            set
            {
                if (_canContinue == value) return;
                _canContinue = value;
                RaisePropertyChanged(() => CanContinue);
            }
        }

        public string MainErrorMessage
        {
            get { return _mainErrorMessage; }
            set
            {
                if (_mainErrorMessage == value) return;
                _mainErrorMessage = value;
                RaisePropertyChanged(() => MainErrorMessage);
            }
        }

        public bool MainErrorMessageVisible
        {
            get { return _mainErrorMessageVisible; }
            set
            {
                if (_mainErrorMessageVisible == value) return;
                _mainErrorMessageVisible = value;
                RaisePropertyChanged(() => MainErrorMessageVisible);
            }
        }

        public ICommand OnNextCommand { get; set; }
        #endregion

        #region Methods

        /// <summary>
        /// Any failure along the chain of lookups is caught below, and the loading flags are
        /// cleared in finally.
        /// </summary>
        public async Task LoadData()
        {
            IsLoading = true;

            try
            {
                string pipeSizeFormatter = null;
                // Resets the error display and flag so that a reload starts from a clean state.
                MainErrorMessageVisible = false;
                CanContinue = false;
                IsSecondHeaderVisible = true;

                // Adding the content
                var content = await ReturnContentBlocks("RefrigerantVRFInputPage");

                if (content != null && content.Count > 0)
                {
                    HeaderText = content.First(f => f.Code == "RefrigerantVRFInputPage-HeaderText").Description;
                    pipeSizeFormatter = content.First(f => f.Code == "RefrigerantVRFInputPage-PipeSizeFormatter").Description;
                    NextText = content.First(f => f.Code == "RefrigerantVRFInputPage-NextText").Description;
                    _errorNotANumber = content.First(f => f.Code == "RefrigerantVRFInputPage-ErrorNotANumber").Description;
                    _errorNoLengths = content.First(f => f.Code == "RefrigerantVRFInputPage-ErrorNoLengths").Description;
                    // These two use FirstOrDefault, so a missing code leaves the text null instead
                    // of throwing as the First lookups above do.
                    MetersText = content.FirstOrDefault(f => f.Code == "RefrigerantVRFInputPage-MetersText")?.Description;
                    LocalHeader = content.FirstOrDefault(f => f.Code == "RefrigerantVRFInputPage-LocalHeader")?.Description;
                }
                    

                var model = await (await ModelsRepository.CreateAsync()).Get(ModelCalculationData.ModelID);

                // Calculation factors are fetched per model range, not per model, and ModelRangeID
                // is read through Value.
                var factors = await (await ModelRangeCalculationFactorsRepository.CreateAsync()).GetCalculationFactors(model.ModelRangeID.Value);
                var pipeSizesRepository = await PipeSizesRepository.CreateAsync();

                var modelType = await (await ModelTypesRepository.CreateAsync()).Get(model.ModelTypeID);
                // Shown as the model type description, a colon and the model name, for example
                // "type: name".
                SecondHeaderText = modelType.Description + ": " + model.Name;

                PipeSizesWithLength = new ObservableCollection<PipeSizesWithLengthDTO>();

                // Runs one awaited pipe size lookup per factor, one after another.
                foreach (var factor in factors)
                {
                    var ps = await pipeSizesRepository.Get(factor.PipeSizeID);

                    PipeSizesWithLength.Add(new PipeSizesWithLengthDTO
                    {
                        DiameterInches = ps.DiameterInches,
                        DiameterMillimetres = ps.DiameterMillimetres,
                        Formatter = pipeSizeFormatter,
                        Id = factor.PipeSizeID,
                        CalculationFactor = factor.CalculationFactor
                    });
                }

                // Rows are built in factor order, then replaced by a new collection sorted
                // ascending by DiameterMillimetres. This raises a second change notification for
                // the view.
                PipeSizesWithLength = new ObservableCollection<PipeSizesWithLengthDTO>(PipeSizesWithLength.OrderBy(t => t.DiameterMillimetres));

                
            }
            catch (Exception e)
            {
                NotifyError(e.Message);
            }
            finally
            {
                IsLoading = false;
                IsExtraPanelVisible = false;
            }
        }

        /// <summary>
        /// Lengths are parsed as decimals in the current culture's number format, and negatives are
        /// accepted. Example: "10" and "-4" sum to 6, so CanContinue becomes true, while "-5" alone
        /// leaves it false with no message.
        /// </summary>
        public void ValidateData()
        {
            decimal total = 0;
            MainErrorMessageVisible = false;
            CanContinue = false;
            MainErrorMessage = "";

            foreach (var size in PipeSizesWithLength)
            {
                if (string.IsNullOrEmpty(size.Length))
                    continue;

                decimal x;
                if (!decimal.TryParse(size.Length, out x))
                {
                    MainErrorMessageVisible = true;
                    MainErrorMessage = _errorNotANumber;
                    return;
                }
                total += x;
            }
            
            CanContinue = (total > 0);
        }

        /// <summary>
        /// Relies on CanContinue from the last ValidateData call rather than revalidating.
        /// </summary>
        private void OnNextCommandHandler()
        {
            if (!CanContinue)
            {
                MainErrorMessageVisible = true;
                MainErrorMessage = _errorNoLengths;
                return;
            }

            try
            {
                // Replaces the list on each press, so returning to this page and pressing again
                // does not pile up duplicate rows.
                ModelCalculationData.PipeSizesWithLengths = new List<PipeSizesWithLengthDTO>();

                foreach (var size in PipeSizesWithLength)
                {
                    // Zero and negative lengths are dropped here, even though validation included
                    // negatives in its sum.
                    if (string.IsNullOrEmpty(size.Length) || !decimal.TryParse(size.Length, out decimal l) ||
                        l <= 0)
                        continue;

                    // The bound row object itself is added, so the calculation page receives the
                    // same instances, with Length still held as text.
                    ModelCalculationData.PipeSizesWithLengths.Add(size);                                                            
                }

                _navigationService.NavigateTo("RefrigerantCalculationPage", ModelCalculationData);
            }
            catch (Exception e)
            {
                NotifyError(e.Message);
            }
        }
        #endregion Methods
    }
}
