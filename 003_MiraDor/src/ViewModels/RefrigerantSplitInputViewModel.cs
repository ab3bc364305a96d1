/*
 * A view model for the page where the user enters the main refrigerant pipe length and, when the
 * selected pipe charge has a branch pipe, the branch pipe length. LoadData must run first. It
 * loads the page text from content blocks, then the pipe charge, model, model type and pipe sizes
 * that the length setters later read. Each length setter parses its text, applies model-specific
 * minimums and the charge's maximum length, and updates per-field flags, error messages and
 * CanContinue. The Next command rechecks those flags, writes the parsed lengths into SelectedModel
 * and navigates to the calculation page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using MiraDor.Interfaces;
using MiraDor.Model;
using MiraDor.Portable.Model;
using MiraDor.Repository;
using Xamarin.Forms;

namespace MiraDor.ViewModels
{
    public class RefrigerantSplitInputViewModel : BaseViewModel
    {
        /// <summary>
        /// Sets only fixed images, colour and back-button state here; every text on the page
        /// arrives later from LoadData.
        /// </summary>
        public RefrigerantSplitInputViewModel(IAppNavigationService navigationService) : base(navigationService)
        {
            HeaderImage = "search.png";
            FooterHomeImage = "footer_home.png";
            FooterHomeTextColor = Color.FromHex("#DB271F");
            IsBackButtonVisible = true;

            OnNextCommand = new RelayCommand(OnNextCommandHandler);
        }

        private string _branchErrorMessage;
        private bool _branchErrorMessageVisible;
        private string _branchPipeLength;
        private string _branchPipeLengthLabel;
        private string _branchPipeTotalLength;
        /// <summary>
        /// CanContinue is always recomputed as _canContinueMain &amp;&amp; _canContinueBranch.
        /// _canContinueMaxSize goes false when a minimum or maximum limit fails, and
        /// OnNextCommandHandler then returns without showing a message.
        /// </summary>
        private bool _canContinue;
        private bool _canContinueBranch;
        private bool _canContinueMain;
        private bool _canContinueMaxSize;
        private string _errorMessageMaximumExceeded;
        private string _errorMessageNotANumber;
        private string _errorNoLengths;
        private bool _hasBranchPipe;
        private string _inputPipeLengthText;
        private string _mainErrorMessage;
        private bool _mainErrorMessageVisible;
        private string _mainPipeLength;
        private string _mainPipeLengthLabel;
        private string _mainPipeTotalLength;
        private string _metersText;
        private string _nextText;
        private ModelCalculationDTO _selectedModel;
        private ModelPipeCharges _selectedModelPipeCharges;
        private string _singlePipeTotalLength;
        /// <summary>
        /// The main pipe size loaded in LoadData; the FDC200VSA minimum-length rule compares its
        /// millimetre diameter.
        /// </summary>
        private PipeSizes CurrentPipeSize;

        /// <summary>
        /// Starts empty so the string.Format calls that use it as a format still work when the
        /// content block is absent.
        /// </summary>
        private string _errorMessageBranchPipe = string.Empty;
        private string _errorMessageFDC250VSAPipeLengthLimitation = string.Empty;
        private string _errorMessageFDC200VSAPipeLengthLimitation = string.Empty;

        public ModelCalculationDTO SelectedModel
        {
            get { return _selectedModel; }
            set
            {
                if (_selectedModel == value)
                    return;

                _selectedModel = value;
                RaisePropertyChanged(() => SelectedModel);
            }
        }

        public bool HasBranchPipe
        {
            get { return _hasBranchPipe; }
            set
            {
                if (_hasBranchPipe == value)
                    return;

                _hasBranchPipe = value;
                RaisePropertyChanged(() => HasBranchPipe);
                // MainPipeTotalLength's getter depends on HasBranchPipe, so the bound label must
                // refresh when this changes.
                RaisePropertyChanged(() => MainPipeTotalLength);
            }
        }

        public string InputPipeLengthText
        {
            get { return _inputPipeLengthText; }
            set
            {
                if (_inputPipeLengthText == value)
                    return;

                _inputPipeLengthText = value;
                RaisePropertyChanged(() => InputPipeLengthText);
            }
        }

        /// <summary>
        /// Without a branch pipe the getter returns the single-pipe label from LoadData; the setter
        /// only stores the main-pipe label, which shows when a branch exists.
        /// </summary>
        public string MainPipeTotalLength
        {
            get
            {
                if (!HasBranchPipe)
                    return _singlePipeTotalLength;
                return _mainPipeTotalLength;
            }
            set
            {
                if (_mainPipeTotalLength == value)
                    return;

                _mainPipeTotalLength = value;
                RaisePropertyChanged(() => MainPipeTotalLength);
            }
        }


        public string BranchPipeTotalLength
        {
            get { return _branchPipeTotalLength; }
            set
            {
                if (_branchPipeTotalLength == value)
                    return;

                _branchPipeTotalLength = value;
                RaisePropertyChanged(() => BranchPipeTotalLength);
            }
        }

        public string MainPipeLengthLabel
        {
            get { return _mainPipeLengthLabel; }
            set
            {
                if (_mainPipeLengthLabel == value)
                    return;

                _mainPipeLengthLabel = value;
                RaisePropertyChanged(() => MainPipeLengthLabel);
            }
        }

        public string MainPipeLength
        {
            get { return _mainPipeLength; }
            set
            {
                if (_mainPipeLength == value)
                    return;

                _mainPipeLength = value;
                RaisePropertyChanged(() => MainPipeLength);

                // Clears any earlier limit failure; each limit check below sets it back to false
                // when it fails.
                _canContinueMaxSize = true;

                // Empty input hides the error instead of showing one; the Next handler shows the
                // no-lengths message later if the field is still empty.
                if (string.IsNullOrEmpty(_mainPipeLength))
                {
                    _canContinueMain = false;
                    MainErrorMessageVisible = false;
                    CanContinue = _canContinueMain && _canContinueBranch;
                    return;
                }

                double val;
                if (!double.TryParse(_mainPipeLength, out val))
                {
                    _canContinueMain = false;
                    MainErrorMessage = _errorMessageNotANumber;
                    MainErrorMessageVisible = true;
                    CanContinue = _canContinueMain && _canContinueBranch;
                    return;
                }

                // TryParse leaves branchLength at 0 when the branch field is empty or not a
                // number, so the sum check below then tests the main length alone.
                double branchLength;
                double.TryParse(BranchPipeLength, out branchLength);

                // For FDC250VSA on any system type other than 1, the main length must be at least
                // 35. Like the other limit failures, this return leaves CanContinue unchanged;
                // _canContinueMaxSize is what holds the Next handler back.
                if (CurrentModel.Name == "FDC250VSA")
                    if (_selectedModelPipeCharges.SystemTypeID != 1)
                        if (val < 35)
                        {
                            _canContinueMain = false;
                            MainErrorMessage = _errorMessageFDC250VSAPipeLengthLimitation;
                            MainErrorMessageVisible = true;
                            _canContinueMaxSize = false;
                            return;
                        }

                // For FDC200VSA whose main pipe is 12.7 mm, the main length must be at least 40.
                if (CurrentModel.Name == "FDC200VSA")
                    if (CurrentPipeSize.DiameterMillimetres == (decimal) 12.7)
                        if (val < 40)
                        {
                            _canContinueMain = false;
                            MainErrorMessage = _errorMessageFDC200VSAPipeLengthLimitation;
                            MainErrorMessageVisible = true;
                            _canContinueMaxSize = false;
                            return;
                        }

                // On system type 1 the main length alone is held to MaxPipeLength. With a maximum
                // of 50, an entry of 55 shows the maximum-exceeded message formatted with 50.
                if (_selectedModelPipeCharges.SystemTypeID == 1)
                    if (val  > _selectedModelPipeCharges.MaxPipeLength)
                    {
                        _canContinueMain = false;
                        MainErrorMessage = string.Format(_errorMessageMaximumExceeded, _selectedModelPipeCharges.MaxPipeLength);
                        MainErrorMessageVisible = true;
                        _canContinueMaxSize = false;
                        return;
                    }

                // The main length now passes every per-field rule, so its error is hidden before
                // the combined check.
                _canContinueMaxSize = true;
                _canContinueMain = true;
                MainErrorMessageVisible = false;

                // Main plus branch is checked against the same maximum. With main 30, branch 25
                // and maximum 50, the sum of 55 shows the branch message and blocks Next, although
                // _canContinueMain stays true.
                if (val + branchLength >
                    _selectedModelPipeCharges.MaxPipeLength)
                {
                    _canContinueMaxSize = false;
                    BranchErrorMessage = string.Format(_errorMessageBranchPipe, _selectedModelPipeCharges.MaxPipeLength);
                    BranchErrorMessageVisible = true;
                    return;
                }
                // An empty or non-numeric branch field keeps its own state and message.
                if (!HasBranchPipe || double.TryParse(BranchPipeLength, out branchLength))
                {
                    _canContinueBranch = true;
                    BranchErrorMessageVisible = false;
                }
                // Reached only when no limit failed. The branch flag is the one left by the branch
                // setter or LoadData, unless the step above just set it.
                CanContinue = _canContinueMain && _canContinueBranch;
            }
        }


        public string MetersText
        {
            get { return _metersText; }
            set
            {
                if (_metersText == value)
                    return;

                _metersText = value;
                RaisePropertyChanged(() => MetersText);
            }
        }


        public string BranchPipeLengthLabel
        {
            get { return _branchPipeLengthLabel; }
            set
            {
                if (_branchPipeLengthLabel == value)
                    return;

                _branchPipeLengthLabel = value;
                RaisePropertyChanged(() => BranchPipeLengthLabel);
            }
        }

        public string BranchPipeLength
        {
            get { return _branchPipeLength; }
            set
            {
                if (_branchPipeLength == value)
                    return;

                _branchPipeLength = value;
                RaisePropertyChanged(() => BranchPipeLength);

                // Same reset as in MainPipeLength, so a limit failure found earlier by either
                // setter is cleared until the check below runs again.
                _canContinueMaxSize = true;

                // An empty branch field is invalid but shows no message here; the Next handler
                // reports it with the no-lengths text.
                if (string.IsNullOrEmpty(_branchPipeLength))
                {
                    _canContinueBranch = false;
                    BranchErrorMessageVisible = false;
                    CanContinue = _canContinueMain && _canContinueBranch;
                    return;
                }

                double val;
                if (!double.TryParse(_branchPipeLength, out val))
                {
                    _canContinueBranch = false;
                    BranchErrorMessage = _errorMessageNotANumber;
                    BranchErrorMessageVisible = true;
                    CanContinue = _canContinueMain && _canContinueBranch;
                    return;
                }

                // Main length counts as 0 when that field is empty or not a number. The branch is
                // then held to the maximum on its own, and the model minimums apply only in the
                // main setter.
                double mainLength;
                double.TryParse(MainPipeLength, out mainLength);

                // With maximum 50, main 20 and branch 35, the sum is 55 and the branch is
                // rejected; a branch of 30 gives exactly 50 and passes, since only a sum above the
                // maximum fails.
                if (val + mainLength > _selectedModelPipeCharges.MaxPipeLength)
                {
                    _canContinueBranch = false;
                    BranchErrorMessage = string.Format(_errorMessageBranchPipe, _selectedModelPipeCharges.MaxPipeLength);
                    BranchErrorMessageVisible = true;
                    _canContinueMaxSize = false;
                }
                else
                {
                    _canContinueBranch = true;
                    BranchErrorMessageVisible = false;
                }

                CanContinue = _canContinueMain && _canContinueBranch;
            }
        }

        public string NextText
        {
            get { return _nextText; }
            set
            {
                if (_nextText == value)
                    return;

                _nextText = value;
                RaisePropertyChanged(() => NextText);
            }
        }

        public bool CanContinue
        {
            get { return _canContinue; }
            set
            {
                if (_canContinue == value)
                    return;

                _canContinue = value;
                RaisePropertyChanged(() => CanContinue);
            }
        }


        public string MainErrorMessage
        {
            get { return _mainErrorMessage; }
            set
            {
                if (_mainErrorMessage == value)
                    return;

                _mainErrorMessage = value;
                RaisePropertyChanged(() => MainErrorMessage);
            }
        }

        public bool MainErrorMessageVisible
        {
            get { return _mainErrorMessageVisible; }
            set
            {
                if (_mainErrorMessageVisible == value)
                    return;

                _mainErrorMessageVisible = value;
                RaisePropertyChanged(() => MainErrorMessageVisible);
            }
        }


        public string BranchErrorMessage
        {
            get { return _branchErrorMessage; }
            set
            {
                if (_branchErrorMessage == value)
                    return;

                _branchErrorMessage = value;
                RaisePropertyChanged(() => BranchErrorMessage);
            }
        }

        public bool BranchErrorMessageVisible
        {
            get { return _branchErrorMessageVisible; }
            set
            {
                if (_branchErrorMessageVisible == value)
                    return;

                _branchErrorMessageVisible = value;
                RaisePropertyChanged(() => BranchErrorMessageVisible);
            }
        }


        /// <summary>
        /// Loaded in LoadData. The MainPipeLength setter reads its Name, so lengths should only be
        /// set after loading has finished.
        /// </summary>
        Models CurrentModel { get; set; }


        public ICommand OnNextCommand { get; set; }

        /// <summary>
        /// Loads text first, then the data chain: the pipe charge by
        /// SelectedModel.ModelPipeChargeID, then its model, then the model type, then the pipe
        /// sizes. Any exception ends loading early and is shown through NotifyError.
        /// </summary>
        public async Task LoadData()
        {
            IsLoading = true;
            try
            {
                // Stays null when no content blocks come back; string.Format below then throws and
                // the catch reports the error.
                string pipeLengthFormat = null;
                List<ContentBlockHelper> contents = await ReturnContentBlocks("RefrigerantSplitInputPage");
                if (contents != null && contents.Count > 0)
                {
                    // First throws if a content code is missing. The catch below then stops the
                    // rest of the loading. The two length limit messages read with FirstOrDefault
                    // stay null when their code is absent; the branch message, used as a format,
                    // stays empty.
                    HeaderText = contents.First(f => f.Code == "RefrigerantSplitInputPage-HeaderText").Description;
                    InputPipeLengthText = contents.First(f => f.Code == "RefrigerantSplitInputPage-InputPipeLengthText").Description;
                    _singlePipeTotalLength = contents.First(f => f.Code == "RefrigerantSplitInputPage-SinglePipeTotalLength").Description;
                    MainPipeTotalLength = contents.First(f => f.Code == "RefrigerantSplitInputPage-MainPipeTotalLength").Description;
                    BranchPipeTotalLength = contents.First(f => f.Code == "RefrigerantSplitInputPage-BranchPipeTotalLength").Description;
                    MetersText = contents.First(f => f.Code == "RefrigerantSplitInputPage-MetersText").Description;
                    NextText = contents.First(f => f.Code == "RefrigerantSplitInputPage-NextText").Description;
                    pipeLengthFormat = contents.First(f => f.Code == "RefrigerantSplitInputPage-PipeLengthFormat").Description;

                    _errorMessageNotANumber = contents.First(f => f.Code == "RefrigerantSplitInputPage-ErrorMessageNotANumber").Description;
                    _errorMessageMaximumExceeded = contents.First(f => f.Code == "RefrigerantSplitInputPage-ErrorMessageMaximumExceeded").Description;
                    _errorNoLengths = contents.First(f => f.Code == "RefrigerantSplitInputPage-ErrorNoLengths").Description;
                    _errorMessageBranchPipe = contents.FirstOrDefault(f => f.Code == "RefrigerantSplitInputPage-ErrorMessageBranchPipe")?.Description ?? string.Empty;
                    _errorMessageFDC250VSAPipeLengthLimitation = contents.FirstOrDefault(f => f.Code == "RefrigerantSplitInputPage-FDC250VSAPipeLengthLimitation")?.Description;
                    _errorMessageFDC200VSAPipeLengthLimitation = contents.FirstOrDefault(f => f.Code == "RefrigerantSplitInputPage-FDC200VSAPipeLengthLimitation")?.Description;
                }

                IsSecondHeaderVisible = true;

                // Before the charge is known, the branch counts as valid and the main as valid
                // only if its current text already parses, as when a value is kept from earlier.
                _canContinueMain = false;
                _canContinueBranch = true;
                double val;
                if (double.TryParse(MainPipeLength, out val))
                    _canContinueMain = true;

                // Each repository is created asynchronously before its Get, and each lookup uses
                // an ID taken from the previous result.
                _selectedModelPipeCharges = await (await ModelPipeChargesRepository.CreateAsync()).Get(SelectedModel.ModelPipeChargeID);
                CurrentModel = await (await ModelsRepository.CreateAsync()).Get(_selectedModelPipeCharges.ModelID);
                ModelTypes modelType = await (await ModelTypesRepository.CreateAsync()).Get(CurrentModel.ModelTypeID);
                // The second header reads as the model type description, a colon and the model
                // name.
                SecondHeaderText = modelType.Description + ": " + CurrentModel.Name;

                // Whether the charge has a branch pipe size decides HasBranchPipe; its setter also
                // refreshes the main total-length label.
                HasBranchPipe = _selectedModelPipeCharges.BranchPipeSizeID.HasValue;

                PipeSizesRepository pipeSizesRepository = await PipeSizesRepository.CreateAsync();
                CurrentPipeSize = await pipeSizesRepository.Get(_selectedModelPipeCharges.MainPipeSizeID);
                // The content format receives the diameter in millimetres as its first argument
                // and in inches as its second.
                MainPipeLengthLabel = string.Format(pipeLengthFormat, CurrentPipeSize.DiameterMillimetres, CurrentPipeSize.DiameterInches);

                if (_selectedModelPipeCharges.BranchPipeSizeID.HasValue)
                {
                    PipeSizes BranchPipeSize = await pipeSizesRepository.Get(_selectedModelPipeCharges.BranchPipeSizeID.Value);
                    BranchPipeLengthLabel = string.Format(pipeLengthFormat, BranchPipeSize.DiameterMillimetres, BranchPipeSize.DiameterInches);
                    // With a branch pipe present, the branch counts as valid only if its current
                    // text parses.
                    _canContinueBranch = double.TryParse(BranchPipeLength, out val);
                }

                CanContinue = _canContinueMain && _canContinueBranch;
            }
            catch (Exception e)
            {
                // Any failure, including a missing content code, a null format or a missing
                // record, is reported through NotifyError instead of being thrown.
                NotifyError(e.Message);
            }
            finally
            {
                // Runs after success or failure, so the loading indicator never stays on.
                IsLoading = false;
                IsExtraPanelVisible = false;
            }
        }

        /// <summary>
        /// The checks run in order: a failed limit returns silently, since its message already
        /// shows; then an invalid main field, then an invalid branch field, each of which gets the
        /// no-lengths message.
        /// </summary>
        private void OnNextCommandHandler()
        {
            if (!_canContinueMaxSize)
                return;

            if (!_canContinueMain)
            {
                MainErrorMessageVisible = true;
                MainErrorMessage = _errorNoLengths;
                return;
            }

            if (!_canContinueBranch)
            {
                BranchErrorMessageVisible = true;
                BranchErrorMessage = _errorNoLengths;
                return;
            }

            // decimal.Parse can reject text that double.TryParse accepted, such as an exponent
            // form; that exception is caught and reported, and navigation does not happen.
            try
            {
                decimal? branchPipeLength = null;
                // An empty branch field becomes a null BranchPipeLength, the value used when there
                // is no branch pipe.
                if (!string.IsNullOrEmpty(_branchPipeLength))
                    branchPipeLength = decimal.Parse(_branchPipeLength);
                SelectedModel.BranchPipeLength = branchPipeLength;
                SelectedModel.MainPipeLength = decimal.Parse(_mainPipeLength);
                SelectedModel.ModelID = _selectedModelPipeCharges.ModelID;
                SelectedModel.ModelPipeChargeID = _selectedModelPipeCharges.ID;
                // The charge's model and ID are copied into SelectedModel and the split flag is
                // set, so the calculation page receives everything in one object.
                SelectedModel.IsSplit = true;
                _navigationService.NavigateTo("RefrigerantCalculationPage", SelectedModel);
            }
            catch (Exception e)
            {
                NotifyError(e.Message);
            }
        }
    }
}
