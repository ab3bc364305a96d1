/*
 * Shows the refrigerant charge result for one model, either a split system or a VRF system, and
 * lets the user start a new calculation or email the result. ModelCalculationData must be set
 * before LoadData is awaited. LoadData reads captions and warning texts from content blocks and
 * loads the model plus its pipe charges or model range from repositories. It then computes pipe
 * length, additional charge, total charge and total weight into a ModelCalculationResultDTO and
 * writes formatted strings into bindable properties. The email command passes that same result
 * object to a popup that is reused on every send, so it needs LoadData to have completed. A
 * connectivity event keeps HasInternet matched to the current network access.
 */
using GalaSoft.MvvmLight.Command;
using MiraDor.Interfaces;
using MiraDor.Model;
using MiraDor.Portable.Model;
using MiraDor.Portable.Views;
using MiraDor.Repository;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Pages;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MiraDor.ViewModels
{
    /// <summary>
    /// Relies on BaseViewModel for header, footer, loading flag, navigation service and
    /// NotifyError. The members added here cover only the calculation result screen.
    /// </summary>
    public class RefrigerantCalculationViewModel : BaseViewModel
    {
        /// <summary>
        /// Created once in the constructor and reused on every send. Each send overwrites the
        /// popup's result before pushing it.
        /// </summary>
        private readonly SendEmailPopup _sendEmailPopup;
        private string _additionalChargeLabel;
        private string _additionalChargeText;
        /// <summary>
        /// LoadData builds a new one on each call, and the email popup receives it by reference. It
        /// is null until LoadData has reached the point where it is created.
        /// </summary>
        private ModelCalculationResultDTO _calculationResult;
        private string _factoryChargeLabel;
        private string _factoryChargeText;
        private bool _hasInternet;
        private string _indoorUnitsChange;
        private bool _indoorUnitsChangeVisible;
        private bool _isSplit;
        private string _maxLengthChange;
        private bool _maxLengthChangeVisible;
        private string _maxPipeLengthLabel;
        private string _maxPipeLengthText;
        private ModelCalculationDTO _modelCalculationData;
        private string _newCalcText;
        private string _pipeLengthLabel;
        private string _pipeLengthText;
        private string _sendEmailText;
        private string _totalChargeLabel;
        private string _totalChargeText;
        private string _totalWeightLabel;
        private string _totalWeightText;
        private string _additionalChargeErrorMessage;
        private bool _additionalChargeErrorMessageVisible;
        /// <summary>
        /// These three warning texts are filled only when LoadData receives a non-empty content
        /// block list. Otherwise they stay null.
        /// </summary>
        private string _warningMessageForVRFLessThan5mPipeLength;
        private string _vRFMaxAdditionalChargeWarning;
        private string _splitMinimumLiquidPipeLengthWarning;

        public RefrigerantCalculationViewModel(IAppNavigationService navigationService) : base(navigationService)

        {
            // Fixed page chrome: the header and footer images, the footer home text colour and a
            // visible back button.
            HeaderImage = "search.png";
            FooterHomeImage = "footer_home.png";
            FooterHomeTextColor = Color.FromHex("#DB271F");
            IsBackButtonVisible = true;

            OnNewCalcCommand = new RelayCommand(OnNewCalcCommandHandler);
            OnSendEmailCommand = new RelayCommand(OnSendEmailCommandHandler);

            _sendEmailPopup = new SendEmailPopup();


            // Seeds HasInternet from the current network state. The handler subscribed on the next
            // line then updates it on every connectivity change.
            HasInternet = Connectivity.NetworkAccess == NetworkAccess.Internet;

            Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
        }


        /// <summary>
        /// Every bindable property below uses the same setter: an equal value returns early, so
        /// PropertyChanged fires only on a real change. ModelCalculationData holds the user's
        /// inputs. LoadData dereferences it immediately, so it must be set first.
        /// </summary>
        public ModelCalculationDTO ModelCalculationData
        {
            get { return _modelCalculationData; }
            set
            {
                if (_modelCalculationData == value)
                    return;

                _modelCalculationData = value;

                RaisePropertyChanged(() => ModelCalculationData);
            }
        }

        public string PipeLengthLabel
        {
            get { return _pipeLengthLabel; }
            set
            {
                if (_pipeLengthLabel == value)
                    return;

                _pipeLengthLabel = value;

                RaisePropertyChanged(() => PipeLengthLabel);
            }
        }

        public string PipeLengthText
        {
            get { return _pipeLengthText; }
            set
            {
                if (_pipeLengthText == value)
                    return;

                _pipeLengthText = value;

                RaisePropertyChanged(() => PipeLengthText);
            }
        }

        public string MaxPipeLengthLabel
        {
            get { return _maxPipeLengthLabel; }
            set
            {
                if (_maxPipeLengthLabel == value)
                    return;

                _maxPipeLengthLabel = value;

                RaisePropertyChanged(() => MaxPipeLengthLabel);
            }
        }

        public string MaxPipeLengthText
        {
            get { return _maxPipeLengthText; }
            set
            {
                if (_maxPipeLengthText == value)
                    return;

                _maxPipeLengthText = value;

                RaisePropertyChanged(() => MaxPipeLengthText);
            }
        }

        public string AdditionalChargeLabel
        {
            get { return _additionalChargeLabel; }
            set
            {
                if (_additionalChargeLabel == value)
                    return;

                _additionalChargeLabel = value;

                RaisePropertyChanged(() => AdditionalChargeLabel);
            }
        }

        public string AdditionalChargeText
        {
            get { return _additionalChargeText; }
            set
            {
                if (_additionalChargeText == value)
                    return;

                _additionalChargeText = value;

                RaisePropertyChanged(() => AdditionalChargeText);
            }
        }

        public string FactoryChargeLabel
        {
            get { return _factoryChargeLabel; }
            set
            {
                if (_factoryChargeLabel == value)
                    return;

                _factoryChargeLabel = value;

                RaisePropertyChanged(() => FactoryChargeLabel);
            }
        }

        public string FactoryChargeText
        {
            get { return _factoryChargeText; }
            set
            {
                if (_factoryChargeText == value)
                    return;

                _factoryChargeText = value;

                RaisePropertyChanged(() => FactoryChargeText);
            }
        }

        public string TotalChargeLabel
        {
            get { return _totalChargeLabel; }
            set
            {
                if (_totalChargeLabel == value)
                    return;

                _totalChargeLabel = value;

                RaisePropertyChanged(() => TotalChargeLabel);
            }
        }

        public string TotalChargeText
        {
            get { return _totalChargeText; }
            set
            {
                if (_totalChargeText == value)
                    return;

                _totalChargeText = value;

                RaisePropertyChanged(() => TotalChargeText);
            }
        }

        public string TotalWeightLabel
        {
            get { return _totalWeightLabel; }
            set
            {
                if (_totalWeightLabel == value)
                    return;

                _totalWeightLabel = value;

                RaisePropertyChanged(() => TotalWeightLabel);
            }
        }

        public string TotalWeightText
        {
            get { return _totalWeightText; }
            set
            {
                if (_totalWeightText == value)
                    return;

                _totalWeightText = value;

                RaisePropertyChanged(() => TotalWeightText);
            }
        }

        public string NewCalcText
        {
            get { return _newCalcText; }
            set
            {
                if (_newCalcText == value)
                    return;

                _newCalcText = value;

                RaisePropertyChanged(() => NewCalcText);
            }
        }

        public string SendEmailText
        {
            get { return _sendEmailText; }
            set
            {
                if (_sendEmailText == value)
                    return;

                _sendEmailText = value;

                RaisePropertyChanged(() => SendEmailText);
            }
        }

        public string MaxLengthChange
        {
            get { return _maxLengthChange; }
            set
            {
                if (_maxLengthChange == value)
                    return;

                _maxLengthChange = value;

                RaisePropertyChanged(() => MaxLengthChange);
            }
        }

        public bool MaxLengthChangeVisible
        {
            get { return _maxLengthChangeVisible; }
            set
            {
                if (_maxLengthChangeVisible == value)
                    return;

                _maxLengthChangeVisible = value;

                RaisePropertyChanged(() => MaxLengthChangeVisible);
            }
        }

        public bool HasInternet
        {
            get { return _hasInternet; }
            set
            {
                if (_hasInternet == value)
                    return;

                _hasInternet = value;

                RaisePropertyChanged(() => HasInternet);
            }
        }

        public bool IsSplit
        {
            get { return _isSplit; }
            set
            {
                if (_isSplit == value)
                    return;

                _isSplit = value;

                RaisePropertyChanged(() => IsSplit);
            }
        }

        public bool IndoorUnitsChangeVisible
        {
            get { return _indoorUnitsChangeVisible; }
            set
            {
                if (_indoorUnitsChangeVisible == value)
                    return;

                _indoorUnitsChangeVisible = value;

                RaisePropertyChanged(() => IndoorUnitsChangeVisible);
            }
        }

        public string IndoorUnitsChange
        {
            get { return _indoorUnitsChange; }
            set
            {
                if (_indoorUnitsChange == value)
                    return;

                _indoorUnitsChange = value;

                RaisePropertyChanged(() => IndoorUnitsChange);
            }
        }

        public string AdditionalChargeErrorMessage
        {
            get { return _additionalChargeErrorMessage; }
            set
            {
                if (_additionalChargeErrorMessage == value)
                    return;

                _additionalChargeErrorMessage = value;

                RaisePropertyChanged(() => AdditionalChargeErrorMessage);
            }
        }

        public bool AdditionalChargeErrorMessageVisible
        {
            get { return _additionalChargeErrorMessageVisible; }
            set
            {
                if (_additionalChargeErrorMessageVisible == value)
                    return;

                _additionalChargeErrorMessageVisible = value;

                RaisePropertyChanged(() => AdditionalChargeErrorMessageVisible);
            }
        }

        public ICommand OnNewCalcCommand { get; set; }

        public ICommand OnSendEmailCommand { get; set; }

        /// <summary>
        /// Treats only full internet access as online. Local or constrained access sets HasInternet
        /// to false.
        /// </summary>
        private void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            HasInternet = e.NetworkAccess == NetworkAccess.Internet;
        }

        /// <summary>
        /// Fills every result property in one pass. First come the captions, then the model, then
        /// one of two calculation paths chosen by IsSplit, with IsVRF checked second. If neither
        /// flag is set, only the captions, the header flags and a result holding the model name are
        /// produced. Any exception, including a missing content block or a null nullable accessed
        /// with .Value, abandons the rest of the pass and is reported through NotifyError.
        /// </summary>
        public async Task LoadData()
        {
            // These two limits are used only for ModelRangeID 79: below 5 shows a warning, and
            // from 5 up to but excluding 30 forces a fixed charge.
            const int MIN_AllowedUnderFiveMetersVrf = 5;
            const int MIN_AllowedUnderFiveMetersVrf128 = 30;
            IsLoading = true;

            try
            {
                // The content blocks must be awaited before anything else, because the split/VRF
                // header and the warning texts used further down come from them.
                var lst = await ReturnContentBlocks("RefrigerantCalculationPage");
                var modelRepo = await ModelsRepository.CreateAsync();
                var model = await modelRepo.Get(ModelCalculationData.ModelID);

                if (lst != null && lst.Count > 0)
                {
                    // First throws when a code is missing, so every block looked up with First in
                    // this section must exist or the whole load fails.
                    HeaderText = ModelCalculationData.IsSplit
                        ? lst.First(f => f.Code == "RefrigerantCalculationPage-SplitText").Description
                        : lst.First(f => f.Code == "RefrigerantCalculationPage-VRFText").Description;


                    PipeLengthLabel = lst.First(f => f.Code == "RefrigerantCalculationPage-PipeLengthText").Description;
                    MaxPipeLengthLabel =
                        lst.First(f => f.Code == "RefrigerantCalculationPage-MaxPipeLengthText").Description;
                    AdditionalChargeLabel = lst.First(f => f.Code == "RefrigerantCalculationPage-AdditionalChargeText").Description;
                    FactoryChargeLabel = lst.First(f => f.Code == "RefrigerantCalculationPage-FactoryChargeText").Description;
                    TotalChargeLabel = lst.First(f => f.Code == "RefrigerantCalculationPage-TotalChargeText").Description;
                    TotalWeightLabel = lst.First(f => f.Code == "RefrigerantCalculationPage-TotalWeightText").Description;
                    NewCalcText = lst.First(f => f.Code == "RefrigerantCalculationPage-NewCalculationText").Description;
                    SendEmailText = lst.First(f => f.Code == "RefrigerantCalculationPage-SendEmailText").Description;
                    MaxLengthChange = lst.First(f => f.Code == "RefrigerantCalculationPage-MaxLengthChangeText").Description;
                    // FirstOrDefault tolerates a missing model caption. A null description
                    // concatenates as empty, giving a leading space followed by the model name.
                    SecondHeaderText = lst.FirstOrDefault(f => f.Code == "RefrigerantCalculationPage-ModelText")
                                           ?.Description + " " + model.Name;
                    IndoorUnitsChange = lst.First(f => f.Code == "RefrigerantCalculationPage-IndoorsUnitChange").Description;
                    _warningMessageForVRFLessThan5mPipeLength = lst.First(f => f.Code == "RefrigerantCalculationPage-WarningMessageForVRFLessThan5mPipeLength").Description;
                    _vRFMaxAdditionalChargeWarning = lst.First(f => f.Code == "RefrigerantCalculationPage-VRFMaxAdditionalChargeWarning").Description;
                    _splitMinimumLiquidPipeLengthWarning = lst.First(f => f.Code == "RefrigerantCalculationPage-SplitMinimumLiquidPipeLengthWarning").Description;
                }

                // Set from the model regardless of whether captions were found.
                IndoorUnitsChangeVisible = model.IsRefrigerantResultMessageShown;

                var modelPipeChargesRepo = await ModelPipeChargesRepository.CreateAsync();

                IsSecondHeaderVisible = true;
                MaxLengthChangeVisible = ModelCalculationData.ShowDifferentSizesMessage;

                ModelPipeCharges modelPipeCharges;

                // Starts a new result carrying only the model name. Each path then fills in its
                // own fields.
                _calculationResult = new ModelCalculationResultDTO { ModelName = model.Name };

                // Clears any warning from an earlier load. The paths below may switch it back on.
                AdditionalChargeErrorMessageVisible = false;

                // Split path: the charge is based on how far the pipe run exceeds the length
                // already covered by the factory charge.
                if (ModelCalculationData.IsSplit)
                {

                    modelPipeCharges = await modelPipeChargesRepo.Get(ModelCalculationData.ModelPipeChargeID);

                    // Total length is main plus branch when a branch length is given. Example:
                    // main 10 m plus branch 4 m gives 14 m.
                    _calculationResult.TotalPipeLength = ModelCalculationData.MainPipeLength;

                    if (ModelCalculationData.BranchPipeLength.HasValue)
                        _calculationResult.TotalPipeLength += ModelCalculationData.BranchPipeLength.Value;

                    // Stays 0 when no factory charge length is defined. The additional charge is
                    // then computed from the full main length.
                    decimal pipeLengthWithAdditionalCharger = 0;

                    // With a branch, the total length is compared against the factory length.
                    // Without one, only the main length is compared.
                    if (ModelCalculationData.BranchPipeLength.HasValue)
                    {
                        if (modelPipeCharges.FactoryChargePipeLength != null)
                            pipeLengthWithAdditionalCharger = _calculationResult.TotalPipeLength.Value -
                                                              modelPipeCharges.FactoryChargePipeLength.Value;
                    }
                    else if (modelPipeCharges.FactoryChargePipeLength != null)
                        pipeLengthWithAdditionalCharger = ModelCalculationData.MainPipeLength -
                                                          modelPipeCharges.FactoryChargePipeLength.Value;

                    // A negative excess means the run is shorter than the factory length, so the
                    // charge stays 0. Example: main 5 m against a factory length of 7.5 m gives
                    // −2.5 and no additional charge.
                    _calculationResult.AdditionalLengthCharge = 0;

                    if (pipeLengthWithAdditionalCharger >= 0)
                    {
                        decimal additionalBranchCharge = 0;

                        // The per-metre rate is divided by 1000 to give kg, since the result is
                        // added to FactoryChargeKg. Example: main 10 m, factory length 7.5 m, rate
                        // 20 gives 2.5 × 0.02 = 0.05 kg. Without a factory length the whole main
                        // length is charged.
                        if (modelPipeCharges.AdditionalChargeMainPipePerMetre != null)
                            _calculationResult.AdditionalLengthCharge =
                                (ModelCalculationData.MainPipeLength - modelPipeCharges.FactoryChargePipeLength.GetValueOrDefault()) *
                                (modelPipeCharges.AdditionalChargeMainPipePerMetre.Value / 1000);

                        // The branch pipe has no factory allowance: its whole length is charged at
                        // the branch rate divided by 1000. Example: 4 m at 15 gives 0.06.
                        if (ModelCalculationData.BranchPipeLength.HasValue)
                            if (modelPipeCharges.AdditionalChargeBranchPipePerMetre != null)
                                additionalBranchCharge =
                                    ModelCalculationData.BranchPipeLength.Value *
                                    modelPipeCharges.AdditionalChargeBranchPipePerMetre.Value / 1000;

                        _calculationResult.AdditionalLengthCharge += additionalBranchCharge;
                    }

                    // For models flagged with ShowLengthWarning, a total below 3 m replaces the
                    // additional charge with −1 and shows the split minimum length warning. The −1
                    // is then added into TotalCharge below.
                    if (model.ShowLengthWarning)
                        if (_calculationResult.TotalPipeLength.Value < 3)
                        {
                            _calculationResult.AdditionalLengthCharge = -1;
                            AdditionalChargeErrorMessage = _splitMinimumLiquidPipeLengthWarning;
                            AdditionalChargeErrorMessageVisible = true;
                        }

                    // FactoryChargeKg and MaxPipeLength are read with .Value, so a null on either
                    // throws and ends the load through the catch.
                    _calculationResult.TotalCharge =
                           modelPipeCharges.FactoryChargeKg.Value +
                           _calculationResult.AdditionalLengthCharge;

                    // Total weight is the total charge scaled by the model's CO2Multiplier.
                    // Example: 1.25 with a multiplier of 2 gives 2.50.
                    _calculationResult.TotalWeight = _calculationResult.TotalCharge * model.CO2Multiplier;
                    _calculationResult.MaxPipeLength = modelPipeCharges.MaxPipeLength.Value;
                    _calculationResult.FactoryChargeKg = modelPipeCharges.FactoryChargeKg.Value;
                    _calculationResult.ModelType = "Split";
                    // N2 gives two decimals with current-culture grouping. The factory charge uses
                    // 0.00#, which keeps a third decimal only when it is non-zero (1.2 shows as
                    // 1.20, 1.125 as 1.125).
                    PipeLengthText = string.Format("{0:N2}", _calculationResult.TotalPipeLength);
                    MaxPipeLengthText = string.Format("{0}", _calculationResult.MaxPipeLength);
                    AdditionalChargeText = string.Format("{0:N2}", _calculationResult.AdditionalLengthCharge);
                    FactoryChargeText = string.Format("{0:0.00#}", _calculationResult.FactoryChargeKg);
                    TotalChargeText = string.Format("{0:N2}", _calculationResult.TotalCharge);
                    TotalWeightText = string.Format("{0:N2}", _calculationResult.TotalWeight);

                    // IsSplit is set at the end of this path. OnNewCalcCommandHandler reads it to
                    // decide how far to navigate back.
                    IsSplit = true;
                }
                else if (ModelCalculationData.IsVRF)
                {
                    // Required refrigerant is each pipe length times its calculation factor.
                    // Lengths that fail decimal.TryParse in the current culture are skipped
                    // silently. Example: "10" at 0.1 plus "5" at 0.05 gives 1.25.
                    var refrigerantRequiredKg = (decimal)0;
                    foreach (var p in ModelCalculationData.PipeSizesWithLengths)
                    {
                        decimal outValue;
                        if (decimal.TryParse(p.Length, out outValue))
                            refrigerantRequiredKg += outValue * p.CalculationFactor;
                    }

                    var modelRanges = await (await ModelRangesRepository.CreateAsync()).Get(model.ModelRangeID.Value);

                    decimal totalIndoorsUnitsCapacity = 0;

                    // Each entry's key and value are multiplied and summed. Example: four entries
                    // of 28 count for 112.
                    foreach (var u in ModelCalculationData.IndoorSizesWithUnits)
                        totalIndoorsUnitsCapacity += u.Key * u.Value;

                    // Only capacity above the outdoor unit's capacity counts. A deficit is clamped
                    // to zero, and the result is scaled by 0.01. Example: 112 minus 100 is 12,
                    // times an IMultiplier of 0.5 is 6, giving 0.06.
                    decimal calculatedTotalIndoorsUnitsCapacity = (totalIndoorsUnitsCapacity - model.OutdoorUnitCapacity.Value) * modelRanges.IMultiplier;

                    if (calculatedTotalIndoorsUnitsCapacity < 0)
                        calculatedTotalIndoorsUnitsCapacity = 0;

                    calculatedTotalIndoorsUnitsCapacity = calculatedTotalIndoorsUnitsCapacity * 0.01M;

                    // In IU-dependant models the total is Skg plus the pipe refrigerant, and the
                    // additional charge is whatever exceeds the pre-charge. The indoor capacity
                    // term is not used in this case.
                    if (model.IUDependant)
                    {
                        _calculationResult.TotalCharge = model.Skg.Value + refrigerantRequiredKg;
                        _calculationResult.AdditionalLengthCharge = _calculationResult.TotalCharge - model.PreChargeKg.Value;
                    }
                    else
                    {
                        // Otherwise the additional charge combines four parts: the pipe
                        // refrigerant times PMultiplier, Skg, one extra unit for range 1 when the
                        // pipe refrigerant exceeds 1.6, and the indoor capacity term. The total
                        // adds the pre-charge. Example: 1.25 × 1 + 0.5 + 0 + 0.06 = 1.81, and with
                        // a pre-charge of 3 the total is 4.81.
                        _calculationResult.AdditionalLengthCharge = refrigerantRequiredKg *
                            modelRanges.PMultiplier + model.Skg.Value + (model.ModelRangeID == 1 &&
                            refrigerantRequiredKg > 1.6M ? 1 : 0) + calculatedTotalIndoorsUnitsCapacity;
                        _calculationResult.TotalCharge = _calculationResult.AdditionalLengthCharge +
                                                         model.PreChargeKg.Value;
                    }

                    // The VRF total length is summed again from the same parsed pipe lengths.
                    // Unparsable entries are skipped here too.
                    _calculationResult.TotalPipeLength = 0;

                    foreach (var pipe in ModelCalculationData.PipeSizesWithLengths)
                    {
                        decimal outValue;
                        if (decimal.TryParse(pipe.Length, out outValue))
                            _calculationResult.TotalPipeLength += outValue;
                    }

                    // The under-5 m warning only adds a message. The computed charges are kept.
                    if (model.ModelRangeID == 79)
                        if (_calculationResult.TotalPipeLength < MIN_AllowedUnderFiveMetersVrf)
                        {
                            AdditionalChargeErrorMessage = _warningMessageForVRFLessThan5mPipeLength;
                            AdditionalChargeErrorMessageVisible = true;
                        }

                    // Between 5 m inclusive and 30 m exclusive, range 79 overrides the result with
                    // no additional charge and a total charge of exactly 5. Example: 12 m gives
                    // additional 0 and total 5.
                    if (model.ModelRangeID == 79)
                        if (_calculationResult.TotalPipeLength >= MIN_AllowedUnderFiveMetersVrf)
                            if (_calculationResult.TotalPipeLength < MIN_AllowedUnderFiveMetersVrf128)
                            {
                                _calculationResult.AdditionalLengthCharge = 0; _calculationResult.TotalCharge = 5;
                            }

                    // The maximum check applies only outside ranges 79 and 80, and only when the
                    // model defines a positive MaxAdditionalCharge. The warning text is used as a
                    // format string with the limit as its first argument.
                    if (model.ModelRangeID != 79)
                        if (model.ModelRangeID != 80 && model.MaxAdditionalCharge > 0 && _calculationResult.AdditionalLengthCharge > model.MaxAdditionalCharge)
                        {
                            var message = string.Format(_vRFMaxAdditionalChargeWarning, model.MaxAdditionalCharge);
                            AdditionalChargeErrorMessage = message;
                            AdditionalChargeErrorMessageVisible = true;
                        }

                    // TotalWeight is computed after the range 79 override, so it reflects the
                    // forced charge of 5 when that applies.
                    _calculationResult.TotalWeight = _calculationResult.TotalCharge * model.CO2Multiplier;
                    _calculationResult.ModelType = "VRF";
                    // The VRF path sets only these three texts. The pipe length, maximum length
                    // and factory charge texts keep their earlier values.
                    AdditionalChargeText = string.Format("{0:N2}", _calculationResult.AdditionalLengthCharge);
                    TotalChargeText = string.Format("{0:N2}", _calculationResult.TotalCharge);
                    TotalWeightText = string.Format("{0:N2}", _calculationResult.TotalWeight);

                    IsSplit = false;
                }
            }
            catch (Exception ex)
            {
                // Only the exception message reaches the user, and no partial result is rolled
                // back. Properties assigned before the failure keep their new values.
                NotifyError(ex.Message);
            }
            finally
            {
                // Runs on success and failure alike, so the loading indicator never stays on after
                // LoadData returns.
                IsLoading = false;
                IsExtraPanelVisible = false;
            }
        }

        /// <summary>
        /// Returns to the start of the calculation flow by popping a number of pages that depends
        /// on IsSplit. Before LoadData sets IsSplit, it is false and the VRF count is used.
        /// </summary>
        private void OnNewCalcCommandHandler()
        {
            try
            {
                if (IsSplit)
                    _navigationService.GoBack(4);
                else
                    _navigationService.GoBack(6);
            }
            catch (Exception ex)
            {
                NotifyError(ex.Message);
            }
        }

        /// <summary>
        /// async void, so exceptions cannot reach a caller. The catch below is the only place they
        /// are handled.
        /// </summary>
        private async void OnSendEmailCommandHandler()
        {
            try
            {
                // Copies the current visibility of the different-sizes message into the result so
                // the popup gets it together with the figures. If LoadData has not created the
                // result yet, this throws and is reported through NotifyError.
                _calculationResult.ShowInformation = MaxLengthChangeVisible;
                // The popup receives the same result object, not a copy, so a later LoadData that
                // replaces _calculationResult takes effect only on the next send.
                _sendEmailPopup._calculationResult = _calculationResult;
                await PopupNavigation.PushAsync(_sendEmailPopup);
            }
            catch (Exception ex)
            {
                NotifyError(ex.Message);
            }
        }
    }
}
