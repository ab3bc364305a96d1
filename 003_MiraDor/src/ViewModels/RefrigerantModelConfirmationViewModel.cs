/*
 * Drives a page that confirms a refrigerant model and, when the model's pipe charges span several
 * system types, lets the user narrow them to one charge by system type, main pipe size and branch
 * pipe size. LoadData fills the page texts and resets the choices; the confirm command then reads
 * the model's pipe charges and either navigates straight on or shows the system type picker.
 * Choosing a system type queues ValidateSystemTypeSelection, choosing a main size queues
 * GetBranchPipesForSelectedMainPipe, and choosing a branch size enables continuing, so each
 * selection setter starts the next step. The choose command finds the matching charge, navigates
 * with its ID and sets _autoConfirm, so a later LoadData reruns the confirmation at once.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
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
    /// <summary>
    /// Relies on the base class for navigation, loading and header state, content blocks and
    /// NotifyError; every repository is created per call with CreateAsync instead of being held in
    /// a field.
    /// </summary>
    public class RefrigerantModelConfirmationViewModel : BaseViewModel
    {
        /// <summary>
        /// Set by the choose command just before it navigates away; while true, each LoadData ends
        /// by running the confirmation handler.
        /// </summary>
        private bool _autoConfirm;
        private ObservableCollection<DisplayHelperWithSizeForSorting> _availableBranchPipeSizes;
        private ObservableCollection<DisplayHelperWithSizeForSorting> _availableMainPipeSizes;
        private List<DisplayHelper> _availableSystemTypes;
        private Color _branchPipeBackgroundColor;
        private bool _canConfirm;
        private bool _canContinue;
        private string _chooseText;
        private string _confirmText;
        /// <summary>
        /// Composite format from the content blocks; each pipe size description is built by passing
        /// the millimetre diameter as argument 0 and the inch diameter as argument 1.
        /// </summary>
        private string _diameterFormat;
        private Color _fontColor;
        private Color _mainPipeBackgroundColor;
        private bool _moreThanOneBranchPipeSize;
        private bool _moreThanOneMainPipeSize;
        private string _selectBranchPipeSizeText;
        private DisplayHelperWithSizeForSorting _selectedBranchPipeSize;
        private DisplayHelperWithSizeForSorting _selectedMainPipeSize;
        private Models _selectedModel;
        private DisplayHelper _selectedSystemType;
        private string _selectMainPipeSizeText;
        /// <summary>
        /// Written straight to the field in LoadData and surfaced only through the
        /// SelectMainPipeSizeText getter when there are no branch sizes.
        /// </summary>
        private string _selectSinglePipeSizeText;
        private Color _systemTypeBackgroundColor;
        private string _systemTypeText;
        private bool _systemTypeVisible;

        /// <summary>
        /// The commands wrap async void handlers, so each handler catches its own exceptions and
        /// shows them with NotifyError.
        /// </summary>
        public RefrigerantModelConfirmationViewModel(IAppNavigationService navigationService) : base(navigationService)
        {
            HeaderImage = "search.png";
            FooterHomeImage = "footer_home.png";
            FooterHomeTextColor = Color.FromHex("#DB271F");

            IsBackButtonVisible = true;

            OnConfirmationCommand = new RelayCommand(OnConfirmationCommandHandler);
            OnTypeChooseCommand = new RelayCommand(OnTypeChooseCommandHandler);

            _autoConfirm = false;

            // Stays false until the confirmation handler navigates onward directly, with one
            // system type or none, where it is set true before NavigateTo.
            SingleTypeModelGoBackTwoSteps = false;
        }

        /// <summary>
        /// Must be set before LoadData runs, since LoadData and every handler read its ID or
        /// ModelTypeID.
        /// </summary>
        public Models SelectedModel
        {
            get => _selectedModel;
            set
            {
                if (_selectedModel == value)
                    return;
                _selectedModel = value;
                RaisePropertyChanged(() => SelectedModel);
            }
        }

        public ICommand OnConfirmationCommand { get; set; }
        public ICommand OnTypeChooseCommand { get; set; }

        public bool SystemTypeVisible
        {
            get => _systemTypeVisible;
            set
            {
                if (_systemTypeVisible == value)
                    return;
                _systemTypeVisible = value;
                RaisePropertyChanged(() => SystemTypeVisible);
            }
        }

        public List<DisplayHelper> AvailableSystemTypes
        {
            get => _availableSystemTypes;
            set
            {
                if (_availableSystemTypes == value)
                    return;
                _availableSystemTypes = value;
                RaisePropertyChanged(() => AvailableSystemTypes);
            }
        }

        /// <summary>
        /// Unlike the selection properties, this and the other color setters have no equality
        /// check, so each assignment raises PropertyChanged even with the same color.
        /// </summary>
        public Color SystemTypeBackgroundColor
        {
            get => _systemTypeBackgroundColor;
            set
            {
                _systemTypeBackgroundColor = value;
                _systemTypeBackgroundColor = value;
                RaisePropertyChanged(() => SystemTypeBackgroundColor);
            }
        }

        /// <summary>
        /// A new system type invalidates the size choices below it, so the setter repaints both
        /// pipe pickers as unselected and then queues a fresh evaluation of the pipe charges for
        /// the type.
        /// </summary>
        public DisplayHelper SelectedSystemType
        {
            get => _selectedSystemType;
            set
            {
                if (_selectedSystemType == value)
                    return;

                _selectedSystemType = value;

                // Null paints the picker with the unselected DropDownBackColor resource, any value
                // with AppDarkGrey; the same rule is used by both pipe size setters.
                if (value == null)
                    SystemTypeBackgroundColor =
                        (Color) Application.Current.Resources["DropDownBackColor"];
                else
                    SystemTypeBackgroundColor =
                        (Color) Application.Current.Resources["AppDarkGrey"];

                RaisePropertyChanged(() => SelectedSystemType);

                MainPipeBackgroundColor = (Color) Application.Current.Resources["DropDownBackColor"];

                BranchPipeBackgroundColor = (Color) Application.Current.Resources["DropDownBackColor"];

                // Runs after PropertyChanged is raised; the work itself is posted to the main
                // thread, so it starts only after this setter has returned.
                ValidateSystemTypeSelection();
            }
        }

        public string SystemTypeText
        {
            get => _systemTypeText;
            set
            {
                if (_systemTypeText == value)
                    return;
                _systemTypeText = value;
                RaisePropertyChanged(() => SystemTypeText);
            }
        }

        /// <summary>
        /// True only when the chosen system type has more than one distinct main pipe size; it and
        /// its branch counterpart also feed ShowDifferentSizesMessage when navigating.
        /// </summary>
        public bool MoreThanOneMainPipeSize
        {
            get => _moreThanOneMainPipeSize;
            set
            {
                if (_moreThanOneMainPipeSize == value)
                    return;
                _moreThanOneMainPipeSize = value;
                RaisePropertyChanged(() => MoreThanOneMainPipeSize);
            }
        }

        public ObservableCollection<DisplayHelperWithSizeForSorting> AvailableMainPipeSizes
        {
            get => _availableMainPipeSizes;
            set
            {
                if (_availableMainPipeSizes == value)
                    return;
                _availableMainPipeSizes = value;
                RaisePropertyChanged(() => AvailableMainPipeSizes);
            }
        }

        public Color MainPipeBackgroundColor
        {
            get => _mainPipeBackgroundColor;
            set
            {
                _mainPipeBackgroundColor = value;
                _mainPipeBackgroundColor = value;
                RaisePropertyChanged(() => MainPipeBackgroundColor);
            }
        }

        /// <summary>
        /// Beyond painting its picker, each change queues GetBranchPipesForSelectedMainPipe, which
        /// clears the branch choice and rebuilds the branch list for this main size; setting the
        /// same value again does nothing.
        /// </summary>
        public DisplayHelperWithSizeForSorting SelectedMainPipeSize
        {
            get => _selectedMainPipeSize;
            set
            {
                if (_selectedMainPipeSize == value)
                    return;

                _selectedMainPipeSize = value;

                if (value == null)
                    MainPipeBackgroundColor =
                        (Color) Application.Current.Resources["DropDownBackColor"];
                else
                    MainPipeBackgroundColor =
                        (Color) Application.Current.Resources["AppDarkGrey"];

                RaisePropertyChanged(() => SelectedMainPipeSize);

                GetBranchPipesForSelectedMainPipe();
            }
        }

        /// <summary>
        /// With at least one branch size the main-pipe text is returned, otherwise the single-pipe
        /// text, including when the list is null. The setter only stores the main-pipe text, so
        /// changes to the branch list must raise this property by hand, which
        /// AvailableBranchPipeSizesOnCollectionChanged does.
        /// </summary>
        public string SelectMainPipeSizeText
        {
            get => AvailableBranchPipeSizes?.Count > 0
                ? _selectMainPipeSizeText
                : _selectSinglePipeSizeText;
            set
            {
                if (_selectMainPipeSizeText == value)
                    return;
                _selectMainPipeSizeText = value;
                RaisePropertyChanged(() => SelectMainPipeSizeText);
            }
        }

        public bool MoreThanOneBranchPipeSize
        {
            get => _moreThanOneBranchPipeSize;
            set
            {
                if (_moreThanOneBranchPipeSize == value)
                    return;
                _moreThanOneBranchPipeSize = value;
                RaisePropertyChanged(() => MoreThanOneBranchPipeSize);
            }
        }

        public ObservableCollection<DisplayHelperWithSizeForSorting> AvailableBranchPipeSizes
        {
            get => _availableBranchPipeSizes;
            set
            {
                if (_availableBranchPipeSizes == value)
                    return;
                _availableBranchPipeSizes = value;
                RaisePropertyChanged(() => AvailableBranchPipeSizes);
            }
        }

        public Color BranchPipeBackgroundColor
        {
            get => _branchPipeBackgroundColor;
            set
            {
                _branchPipeBackgroundColor = value;
                _branchPipeBackgroundColor = value;
                RaisePropertyChanged(() => BranchPipeBackgroundColor);
            }
        }

        public Color FontColor
        {
            get => _fontColor;
            set
            {
                _fontColor = value;
                _fontColor = value;
                RaisePropertyChanged(() => FontColor);
            }
        }

        /// <summary>
        /// The last choice in the chain; any change, including to null, sets CanContinue true, so
        /// code that clears it must reset CanContinue afterwards, as
        /// GetBranchPipesForSelectedMainPipe does.
        /// </summary>
        public DisplayHelperWithSizeForSorting SelectedBranchPipeSize
        {
            get => _selectedBranchPipeSize;

            set
            {
                if (_selectedBranchPipeSize == value)
                    return;

                _selectedBranchPipeSize = value;

                if (value == null)
                    BranchPipeBackgroundColor =
                        (Color) Application.Current.Resources["DropDownBackColor"];
                else
                    BranchPipeBackgroundColor =
                        (Color) Application.Current.Resources["AppDarkGrey"];

                RaisePropertyChanged(() => SelectedBranchPipeSize);

                CanContinue = true;
            }
        }

        public string SelectBranchPipeSizeText
        {
            get => _selectBranchPipeSizeText;
            set
            {
                if (_selectBranchPipeSizeText == value)
                    return;
                _selectBranchPipeSizeText = value;
                RaisePropertyChanged(() => SelectBranchPipeSizeText);
            }
        }

        public string ChooseText
        {
            get => _chooseText;
            set
            {
                if (_chooseText == value)
                    return;
                _chooseText = value;
                RaisePropertyChanged(() => ChooseText);
            }
        }

        /// <summary>
        /// Enables the choose step; set by the size evaluations and by any change of the branch
        /// selection.
        /// </summary>
        public bool CanContinue
        {
            get => _canContinue;
            set
            {
                if (_canContinue == value)
                    return;
                _canContinue = value;
                RaisePropertyChanged(() => CanContinue);
            }
        }

        public string ConfirmText
        {
            get => _confirmText;
            set
            {
                if (_confirmText == value)
                    return;
                _confirmText = value;
                RaisePropertyChanged(() => ConfirmText);
            }
        }

        /// <summary>
        /// True after LoadData and set false once the system type picker is shown.
        /// </summary>
        public bool CanConfirm
        {
            get => _canConfirm;
            set
            {
                if (_canConfirm == value)
                    return;
                _canConfirm = value;
                RaisePropertyChanged(() => CanConfirm);
            }
        }

        /// <summary>
        /// Reads SelectedModel.ModelTypeID, so the model must be set first; any exception, from a
        /// missing content code, a repository or a null model, is reported with NotifyError and
        /// skips the remaining steps, while the finally block still clears IsLoading and hides the
        /// extra panel.
        /// </summary>
        public async Task LoadData()
        {
            IsLoading = true;

            try
            {
                SystemTypeBackgroundColor = (Color) Application.Current.Resources["DropDownBackColor"];
                MainPipeBackgroundColor = (Color) Application.Current.Resources["DropDownBackColor"];
                BranchPipeBackgroundColor = (Color) Application.Current.Resources["DropDownBackColor"];

                FontColor = (Color) Application.Current.Resources["FontColor"];

                // Every page text is looked up by its code with First, which throws if a code is
                // absent; an empty or null list skips all lookups and leaves the texts as they
                // were.
                var contentBlocks =
                    await ReturnContentBlocks("RefrigerantModelConfirmationPage");

                if (contentBlocks != null && contentBlocks.Count > 0)
                {
                    HeaderText = contentBlocks
                        .First(f => f.Code == "RefrigerantModelConfirmationPage-HeaderText")
                        .Description;

                    SystemTypeText = contentBlocks
                        .First(f => f.Code == "RefrigerantModelConfirmationPage-SystemTypeText")
                        .Description;

                    ConfirmText = contentBlocks
                        .First(f => f.Code == "RefrigerantModelConfirmationPage-ConfirmText")
                        .Description;

                    ChooseText = contentBlocks
                        .First(f => f.Code == "RefrigerantModelConfirmationPage-ChooseText")
                        .Description;

                    // Has no property of its own and is only read by the SelectMainPipeSizeText
                    // getter; the setter on the next statement raises that property's change when
                    // the main-pipe text differs from before.
                    _selectSinglePipeSizeText = contentBlocks
                        .First(f =>
                            f.Code ==
                            "RefrigerantModelConfirmationPage-SelectSinglePipeSizeText")
                        .Description;

                    SelectMainPipeSizeText = contentBlocks
                        .First(f =>
                            f.Code == "RefrigerantModelConfirmationPage-SelectMainPipeSizeText")
                        .Description;

                    SelectBranchPipeSizeText = contentBlocks
                        .First(f =>
                            f.Code ==
                            "RefrigerantModelConfirmationPage-SelectBranchPipeSizeText")
                        .Description;

                    _diameterFormat = contentBlocks
                        .First(f => f.Code == "RefrigerantModelConfirmationPage-DiameterFormat")
                        .Description;
                }

                var _modelTypesRepository = await ModelTypesRepository.CreateAsync();
                var modelType = await _modelTypesRepository.Get(SelectedModel.ModelTypeID);
                // A type description A and a header text B give the second header "A: B".
                SecondHeaderText = modelType.Description + ": " + HeaderText;

                SystemTypeVisible = false;
                IsSecondHeaderVisible = true;

                CanConfirm = true;

                // Clears the size lists and flags left by an earlier visit, so each load starts
                // with only the confirm step enabled.
                AvailableMainPipeSizes = null;
                AvailableBranchPipeSizes = null;
                MoreThanOneMainPipeSize = false;
                MoreThanOneBranchPipeSize = false;
                CanContinue = false;

                // Only true after the choose command has navigated away, so a load that follows it
                // goes straight into the confirmation logic again.
                if (_autoConfirm)
                    OnConfirmationCommandHandler();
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
        /// Branches on how many distinct system types the model's pipe charges use: more than one
        /// shows the picker, exactly one navigates to the split input page, and none or a null
        /// result navigates to the VRF indoor units page with the model.
        /// </summary>
        private async void OnConfirmationCommandHandler()
        {
            try
            {
                var modelPipeChargesRepository = await ModelPipeChargesRepository.CreateAsync();
                var modelPipeCharges =
                    await modelPipeChargesRepository.GetModelPipeCharges(SelectedModel.ID);
                // The null-conditional makes a null charge list compare false here and in the next
                // test, so null ends in the last branch. Example: charges with system types 3, 3
                // and 7 give two distinct IDs and take this branch.
                if (modelPipeCharges?.Select(t => t.SystemTypeID).Distinct().Count() > 1)
                {
                    var systemTypesTmp = new List<DisplayHelper>();
                    var systemTypesRepository = await SystemTypesRepository.CreateAsync();
                    // Each distinct system type is fetched once and its results appended; sorting
                    // by description fixes the picker order regardless of charge order.
                    foreach (var i in modelPipeCharges.Select(t => t.SystemTypeID).Distinct())
                        systemTypesTmp.AddRange(await systemTypesRepository.GetSystemType(i));

                    AvailableSystemTypes =
                        systemTypesTmp.OrderBy(t => t.Description).ToList();

                    // Confirm is disabled only when the picker has entries; an empty lookup leaves
                    // the page as it was.
                    if (AvailableSystemTypes.Any())
                    {
                        SystemTypeVisible = true;
                        CanConfirm = false;
                    }
                }
                else if (modelPipeCharges?.Select(t => t.SystemTypeID).Distinct().Count() == 1)
                {
                    SingleTypeModelGoBackTwoSteps = true;

                    // Both branches of the ID choice yield the first charge: when every charge
                    // shares one system type, the first match for the type of element 0 is element
                    // 0. The sizes flag passes on whatever the last size evaluation left, false
                    // right after LoadData.
                    _navigationService.NavigateTo("RefrigerantSplitInputPage",
                        new ModelCalculationDTO
                        {
                            ModelPipeChargeID = modelPipeCharges.Count > 1
                                ? modelPipeCharges.First(t =>
                                        t.SystemTypeID == modelPipeCharges[0].SystemTypeID)
                                    .ID
                                : modelPipeCharges[0].ID,
                            ShowDifferentSizesMessage =
                                MoreThanOneMainPipeSize || MoreThanOneBranchPipeSize
                        });
                }
                else
                {
                    SingleTypeModelGoBackTwoSteps = true;

                    _navigationService.NavigateTo("RefrigerantVRFIndoorUnitsPage",
                        SelectedModel);
                }
            }
            catch (Exception ex)
            {
                NotifyError(ex.Message);
            }
        }

        /// <summary>
        /// Turns the three picker choices into one pipe charge. The charges are reread rather than
        /// cached, and matching is by ID only, so the ID-only selections set by
        /// ValidateSystemTypeSelection match as well as picker items.
        /// </summary>
        private async void OnTypeChooseCommandHandler()
        {
            try
            {
                var modelPipeChargesRepository = await ModelPipeChargesRepository.CreateAsync();
                var modelPipeCharges =
                    await modelPipeChargesRepository.GetModelPipeCharges(SelectedModel.ID);

                Model.ModelPipeCharges modelPipeCharge;
                // Without a branch choice the first charge for the system type and main size is
                // taken; with one the branch ID must match too. No match makes First throw, which
                // ends in NotifyError without navigating.
                if (SelectedBranchPipeSize == null)
                    modelPipeCharge = modelPipeCharges.First(
                        t => t.SystemTypeID == SelectedSystemType.ID &&
                             t.MainPipeSizeID == SelectedMainPipeSize.ID);
                else
                    modelPipeCharge = modelPipeCharges.First(t =>
                        t.SystemTypeID == SelectedSystemType.ID &&
                        t.MainPipeSizeID == SelectedMainPipeSize.ID &&
                        t.BranchPipeSizeID == SelectedBranchPipeSize.ID);

                // Set before navigating so that when this page loads again LoadData reruns the
                // confirmation handler at once.
                _autoConfirm = true;

                _navigationService.NavigateTo("RefrigerantSplitInputPage",
                    new ModelCalculationDTO
                    {
                        ModelPipeChargeID = modelPipeCharge.ID,
                        ShowDifferentSizesMessage =
                            MoreThanOneMainPipeSize || MoreThanOneBranchPipeSize
                    });
            }
            catch (Exception ex)
            {
                NotifyError(ex.Message);
            }
        }

        /// <summary>
        /// Posts its work to the main thread, so every bound property it changes after the awaits
        /// is set there; the flags are cleared first, so a null system type leaves continuing
        /// disabled.
        /// </summary>
        private void ValidateSystemTypeSelection()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    MoreThanOneMainPipeSize = false;
                    MoreThanOneBranchPipeSize = false;
                    CanContinue = false;

                    if (SelectedSystemType == null)
                        return;

                    var modelPipeChargesRepository = await ModelPipeChargesRepository.CreateAsync();
                    var modelPipeCharges =
                        await modelPipeChargesRepository.GetModelPipeCharges(SelectedModel.ID);
                    var selectedModelPipeCharges = modelPipeCharges
                        .Where(t => t.SystemTypeID == SelectedSystemType.ID).ToList();
                    // A single charge for the type needs no picker: its main and branch IDs are
                    // chosen directly. Assigning the main size also queues
                    // GetBranchPipesForSelectedMainPipe, which later reruns the branch choice for
                    // that same charge and again ends with CanContinue true.
                    if (selectedModelPipeCharges.Count == 1)
                    {
                        // These selections carry only an ID and no description, which is all the
                        // lookups in this class compare.
                        SelectedMainPipeSize =
                            new DisplayHelperWithSizeForSorting
                            {
                                ID = selectedModelPipeCharges[0].MainPipeSizeID
                            };
                        SelectedBranchPipeSize =
                            selectedModelPipeCharges[0].BranchPipeSizeID == null
                                ? null
                                : new DisplayHelperWithSizeForSorting
                                {
                                    ID = selectedModelPipeCharges[0].BranchPipeSizeID.Value
                                };

                        MoreThanOneMainPipeSize = false;
                        MoreThanOneBranchPipeSize = false;

                        CanContinue = true;
                    }
                    else
                    {
                        // Several charges: one entry per distinct main pipe size, each described
                        // with _diameterFormat and keyed for sorting by millimetre diameter.
                        // Example: charges with main size IDs 12, 12 and 15 give two entries.
                        var pipeSizesRepository = await PipeSizesRepository.CreateAsync();
                        AvailableMainPipeSizes =
                            new ObservableCollection<DisplayHelperWithSizeForSorting>();
                        foreach (var mainPipeId in selectedModelPipeCharges
                            .Select(t => t.MainPipeSizeID).Distinct())
                        {
                            var pipeSize = await pipeSizesRepository.Get(mainPipeId);
                            AvailableMainPipeSizes.Add(new DisplayHelperWithSizeForSorting
                            {
                                ID = mainPipeId,
                                Description = string.Format(_diameterFormat,
                                    pipeSize.DiameterMillimetres, pipeSize.DiameterInches),
                                SizeForSort = pipeSize.DiameterMillimetres
                            });
                        }

                        // Sorting builds a new collection, which the property setter announces;
                        // MoreThanOneMainPipeSize then marks that a main size must be picked, and
                        // the branch list waits for that choice.
                        if (AvailableMainPipeSizes.Count > 1)
                        {
                            AvailableMainPipeSizes =
                                new ObservableCollection<
                                    DisplayHelperWithSizeForSorting>
                                (AvailableMainPipeSizes.OrderBy(t => t.SizeForSort));

                            MoreThanOneMainPipeSize = true;
                        }
                        else
                        {
                            // With one main size the branch sizes are listed at once. Subscribing
                            // before the Adds makes each Add raise SelectMainPipeSizeText, so the
                            // label switches from the single-pipe to the main-pipe text once a
                            // branch size exists.
                            AvailableBranchPipeSizes =
                                new ObservableCollection<DisplayHelperWithSizeForSorting>();
                            AvailableBranchPipeSizes.CollectionChanged +=
                                AvailableBranchPipeSizesOnCollectionChanged;
                            // Reads BranchPipeSizeID.Value, so every charge reaching here has to
                            // carry a branch size.
                            foreach (var branchPipeId in selectedModelPipeCharges
                                .Select(t => t.BranchPipeSizeID.Value).Distinct())
                            {
                                var pipeSize = await pipeSizesRepository.Get(branchPipeId);
                                AvailableBranchPipeSizes.Add(
                                    new DisplayHelperWithSizeForSorting
                                    {
                                        ID = branchPipeId,
                                        Description = string.Format(_diameterFormat,
                                            pipeSize.DiameterMillimetres,
                                            pipeSize.DiameterInches),
                                        SizeForSort = pipeSize.DiameterMillimetres
                                    });
                            }

                            if (AvailableBranchPipeSizes.Count > 1)
                            {
                                // The sorted copy is a new collection with no handlers, so the
                                // handler is attached again and called once by hand to refresh the
                                // label for the replaced list.
                                AvailableBranchPipeSizes =
                                    new ObservableCollection<
                                        DisplayHelperWithSizeForSorting>
                                    (AvailableBranchPipeSizes.OrderBy(t => t.SizeForSort));

                                AvailableBranchPipeSizes.CollectionChanged +=
                                    AvailableBranchPipeSizesOnCollectionChanged;

                                AvailableBranchPipeSizesOnCollectionChanged(null, null);

                                MoreThanOneBranchPipeSize = true;
                            }

                            // The one main size is the chosen one; this queues the branch lookup
                            // for it.
                            SelectedMainPipeSize = AvailableMainPipeSizes[0];
                        }

                        // Continuing needs one main and at most one branch size; the value set
                        // here can still be changed by the branch lookup queued through
                        // SelectedMainPipeSize.
                        CanContinue = !MoreThanOneMainPipeSize && !MoreThanOneBranchPipeSize;
                    }
                }
                catch (Exception ex)
                {
                    NotifyError(ex.Message);
                }
            });
        }

        /// <summary>
        /// Ignores its arguments, which lets the code call it with nulls; it only re-raises
        /// SelectMainPipeSizeText, whose getter depends on the branch list count.
        /// </summary>
        private void AvailableBranchPipeSizesOnCollectionChanged(
            object sender, NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged(() => SelectMainPipeSizeText);
        }

        /// <summary>
        /// Rebuilds the branch choice for the current system type and main size on the main thread.
        /// It returns early until both are chosen, then clears the branch selection and rereads the
        /// charges matching both.
        /// </summary>
        private void GetBranchPipesForSelectedMainPipe()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    if (SelectedMainPipeSize == null || SelectedSystemType == null)
                        return;

                    // Order matters: clearing the branch sets CanContinue true through its setter,
                    // so CanContinue is reset after it.
                    SelectedBranchPipeSize = null;
                    CanContinue = false;


                    var modelPipeChargesRepository = await ModelPipeChargesRepository.CreateAsync();
                    var modelPipeCharges =
                        await modelPipeChargesRepository.GetModelPipeCharges(SelectedModel.ID);
                    var selectedModelPipeCharges = modelPipeCharges.Where(t =>
                        t.SystemTypeID == SelectedSystemType.ID &&
                        t.MainPipeSizeID == SelectedMainPipeSize.ID).ToList();
                    // One matching charge fixes the branch size, or leaves it null when that
                    // charge has none, and allows continuing.
                    if (selectedModelPipeCharges.Count == 1)
                    {
                        SelectedBranchPipeSize =
                            selectedModelPipeCharges[0].BranchPipeSizeID == null
                                ? null
                                : new DisplayHelperWithSizeForSorting
                                {
                                    ID = selectedModelPipeCharges[0]
                                        .BranchPipeSizeID.Value
                                };

                        MoreThanOneBranchPipeSize = false;

                        CanContinue = true;
                    }
                    else
                    {
                        // Several charges for this main size: the same building, sorting and label
                        // refresh as in ValidateSystemTypeSelection, with each distinct branch ID
                        // listed once.
                        var pipeSizesRepository = await PipeSizesRepository.CreateAsync();
                        AvailableBranchPipeSizes =
                            new ObservableCollection<DisplayHelperWithSizeForSorting>();
                        AvailableBranchPipeSizes.CollectionChanged +=
                            AvailableBranchPipeSizesOnCollectionChanged;
                        foreach (var branchPipeId in selectedModelPipeCharges.Select(t =>
                            t.BranchPipeSizeID.Value).Distinct())
                        {
                            var pipeSize = await pipeSizesRepository.Get(branchPipeId);
                            AvailableBranchPipeSizes.Add(new DisplayHelperWithSizeForSorting
                            {
                                ID = branchPipeId,
                                Description = string.Format(_diameterFormat,
                                    pipeSize.DiameterMillimetres, pipeSize.DiameterInches),
                                SizeForSort = pipeSize.DiameterMillimetres
                            });
                        }

                        if (AvailableBranchPipeSizes.Count > 1)
                        {
                            AvailableBranchPipeSizes =
                                new ObservableCollection<
                                    DisplayHelperWithSizeForSorting>
                                (AvailableBranchPipeSizes.OrderBy(t => t.SizeForSort));

                            AvailableBranchPipeSizes.CollectionChanged +=
                                AvailableBranchPipeSizesOnCollectionChanged;

                            AvailableBranchPipeSizesOnCollectionChanged(null, null);

                            MoreThanOneBranchPipeSize = true;
                        }

                        // When several branch sizes are listed this stays false, and the user's
                        // branch pick later sets CanContinue true through the
                        // SelectedBranchPipeSize setter.
                        CanContinue = !MoreThanOneMainPipeSize && !MoreThanOneBranchPipeSize;
                    }
                }
                catch (Exception ex)
                {
                    NotifyError(ex.Message);
                }
            });
        }
    }
}
