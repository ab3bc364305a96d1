/*
 * Drives a three-step lookup of error codes from LED states for the model and PCB type in
 * SelectedModelAndPCBType. LoadData fills the LED type list, and each later handler runs once the
 * step before it is chosen: SelectionChanged loads the primary statuses,
 * PrimaryLedSelectionChanged loads the secondary statuses for the chosen primary ID, and
 * SecondaryLedSelectionChanged stores both IDs and shows Find. Each step first resets the steps
 * after it, so changing an earlier choice hides lists and the Find button built for the old one.
 * The dictionaries map shown texts back to IDs, and OnFindCommandHandler reads the stored IDs to
 * fetch error codes and navigate on.
 */
using System;
using System.Windows.Input;
using System.Collections.Generic;
using GalaSoft.MvvmLight.Command;
using System.Linq;
using Xamarin.Forms;
using MiraDor.Interfaces;
using MiraDor.Repository;
using System.Threading.Tasks;

namespace MiraDor.ViewModels
{
    /// <summary>
    /// Error Code Identification View Model
    /// </summary>
    public class ErrorCodeIdentificationViewModel : BaseViewModel
    {
        #region Properties

        #region Private Properties
        /// <summary>
        /// Dropdown background colours: LoadData sets each to DropDownBackColor, and each turns
        /// AppDarkGrey once its step has been chosen.
        /// </summary>
        private Color _selectionBackgroundColor;
        private Color _primaryBackgroundColor;
        private Color _secondaryBackgroundColor;
        private string _primaryLEDImage;
        private string _secondaryLEDImage;
        private string _selectFirstLEDLabelText;
        private string _selectStatusText;
        private string _buttonFindText;
        private string _buttonClearText;
        /// <summary>
        /// IDs of the chosen primary and secondary statuses, set only by
        /// SecondaryLedSelectionChanged and read by OnFindCommandHandler, so Find uses the pair
        /// from the last complete choice.
        /// </summary>
        private int _primaryLEDID;
        private int _secondaryLEDID;
        /// <summary>
        /// Prompt text shown as the first secondary entry; SelectionChanged sets it from the chosen
        /// LED type, and PrimaryLedSelectionChanged stores it under key 0 of dicSecondaryLEDStatus.
        /// </summary>
        private string _secondaryItemZeroDisplayText;
        private bool _isFindButtonVisible;
        private IList<string> _ledTypesList;
        private IList<string> _primaryLEDStatusList;
        private IList<string> _secondaryLEDStatusList;
        private bool _isLEDTypesVisible;
        private bool _isPrimaryLEDStatusVisible;
        private bool _isSecondaryLEDStatusVisible;
        private string _selectedPrimary;
        private string _selectedSecondary;
        private string _selectedLEDType;
        private bool _isLedTypesVisible { get; set; }
        #endregion

        #region Public Properties
        public enum LedType
        {
            PrimaryLED = 0,
            SecondaryLED = 1
        }
        /// <summary>
        /// Must be set before LoadData runs: every repository query reads its model type ID and PCB
        /// type ID, and the second header reads its description.
        /// </summary>
        public ModelAndPCBType SelectedModelAndPCBType { get; set; }
        public Color SelectionBackgroundColor
        {
            get
            {
                return _selectionBackgroundColor;
            }
            set
            {
                _selectionBackgroundColor = value;

                RaisePropertyChanged(() => SelectionBackgroundColor);
            }
        }
        public Color PrimaryBackgroundColor
        {
            get
            {
                return _primaryBackgroundColor;
            }
            set
            {
                _primaryBackgroundColor = value;

                RaisePropertyChanged(() => PrimaryBackgroundColor);
            }
        }
        public Color SecondaryBackgroundColor
        {
            get
            {
                return _secondaryBackgroundColor;
            }
            set
            {
                _secondaryBackgroundColor = value;

                RaisePropertyChanged(() => SecondaryBackgroundColor);
            }
        }
        public string PrimaryLEDImage
        {
            get { return _primaryLEDImage; }
            set
            {
                if (_primaryLEDImage != value)
                {
                    _primaryLEDImage = value;
                    RaisePropertyChanged(() => PrimaryLEDImage);
                }
            }
        }
        public string SecondaryLEDImage
        {
            get { return _secondaryLEDImage; }
            set
            {
                if (_secondaryLEDImage != value)
                {
                    _secondaryLEDImage = value;
                    RaisePropertyChanged(() => SecondaryLEDImage);
                }
            }
        }
        public string SelectFirstLEDLabelText
        {
            get { return _selectFirstLEDLabelText; }
            set
            {
                if(_selectFirstLEDLabelText != value)
                {
                    _selectFirstLEDLabelText = value;
                    RaisePropertyChanged(() => SelectFirstLEDLabelText);
                }
            }
        }
        /// <summary>
        /// Format string with one placeholder, filled with each LED's description to make the
        /// primary and secondary prompt texts; as a plain auto-property, changing it raises no
        /// notification.
        /// </summary>
        public string SelectLEDDisplayText { get; set; }
        public string SelectStatusText
        {
            get { return _selectStatusText; }
            set
            {
                if(_selectStatusText != value)
                {
                    _selectStatusText = value;
                    RaisePropertyChanged(() => SelectStatusText);
                }
            }
        }
        public string ButtonFindText
        {
            get { return _buttonFindText; }
            set
            {
                if(_buttonFindText != value)
                {
                    _buttonFindText = value;
                    RaisePropertyChanged(() => ButtonFindText);
                }
            }
        }
        public string ButtonClearText
        {
            get { return _buttonClearText; }
            set
            {
                if(_buttonClearText != value)
                {
                    _buttonClearText = value;
                    RaisePropertyChanged(() => ButtonClearText);
                }
            }
        }
        public string SecondaryItemZeroDisplayText
        {
            get { return _secondaryItemZeroDisplayText; }
            set
            {
                if (_secondaryItemZeroDisplayText != value)
                {
                    _secondaryItemZeroDisplayText = value;
                    RaisePropertyChanged(() => SecondaryItemZeroDisplayText);
                }
            }
        }
        public bool IsFindButtonVisible
        {
            get
            {
                return _isFindButtonVisible;
            }
            set
            {
                if(_isFindButtonVisible != value)
                {
                    _isFindButtonVisible = value;
                    RaisePropertyChanged(() => IsFindButtonVisible);
                }
            }
        }
        public ICommand OnClearCommand { get; set; }
        public ICommand OnFindCommand { get; set; }
        public IList<string> LedTypesList
        {
            get { return _ledTypesList; }
            set
            {
                if(_ledTypesList != value)
                {
                    _ledTypesList = value;
                    RaisePropertyChanged(() => LedTypesList);
                }
            }
        }
        public IList<string> PrimaryLEDStatusList
        {
            get { return _primaryLEDStatusList; }
            set
            {
                if(_primaryLEDStatusList != value)
                {
                    _primaryLEDStatusList = value;
                    RaisePropertyChanged(() => PrimaryLEDStatusList);
                }
            }
        }
        public IList<string> SecondaryLEDStatusList
        {
            get { return _secondaryLEDStatusList; }
            set
            {
                if(_secondaryLEDStatusList != value)
                {
                    _secondaryLEDStatusList = value;
                    RaisePropertyChanged(() => SecondaryLEDStatusList);
                }
            }
        }
        public bool IsLEDTypesVisible
        {
            get
            {
                return _isLEDTypesVisible;
            }
            set
            {
                if(_isLEDTypesVisible != value)
                {
                    _isLEDTypesVisible = value;
                    RaisePropertyChanged(() => IsLEDTypesVisible);
                }
            }
        }
        public bool IsPrimaryLEDStatusVisible
        {
            get
            {
                return _isPrimaryLEDStatusVisible;
            }
            set
            {
                if(_isPrimaryLEDStatusVisible != value)
                {
                    _isPrimaryLEDStatusVisible = value;
                    RaisePropertyChanged(() => IsPrimaryLEDStatusVisible);
                }
            }
        }
        public bool IsSecondaryLEDStatusVisible
        {
            get
            {
                return _isSecondaryLEDStatusVisible;
            }
            set
            {
                if(_isSecondaryLEDStatusVisible != value)
                {
                    _isSecondaryLEDStatusVisible = value;
                    RaisePropertyChanged(() => IsSecondaryLEDStatusVisible);
                }
            }
        }
        /// <summary>
        /// Text chosen in the primary list; it is matched case-insensitively against the
        /// dicPrimaryLEDStatus values to recover the identifier ID.
        /// </summary>
        public string SelectedPrimary
        {
            get
            {
                return _selectedPrimary;
            }
            set
            {
                if(_selectedPrimary != value)
                {
                    _selectedPrimary = value;
                    RaisePropertyChanged(() => SelectedPrimary);
                }
            }
        }
        public string SelectedSecondary
        {
            get
            {
                return _selectedSecondary;
            }
            set
            {
                if(_selectedSecondary != value)
                {
                    _selectedSecondary = value;
                    RaisePropertyChanged(() => SelectedSecondary);
                }
            }
        }
        /// <summary>
        /// Text chosen in the LED type list; LoadData sets it itself when only one type exists.
        /// </summary>
        public string SelectedLEDType
        {
            get
            {
                return _selectedLEDType;
            }
            set
            {
                if(_selectedLEDType != value)
                {
                    _selectedLEDType = value;
                    RaisePropertyChanged(() => SelectedLEDType);
                }
            }
        }
        #endregion

        #region Private Members
        /// <summary>
        /// Helpers for the current model and PCB as returned by the repository, with display texts
        /// filled in by LoadData; distinct from LedTypesList, which holds only the shown strings.
        /// </summary>
        private List<ModelLEDTypeDisplayHelper> LedTypeList = new List<ModelLEDTypeDisplayHelper>();
        #endregion

        #region Public Members
        /// <summary>
        /// Keys are identifier IDs from the repository, and key 0 holds the prompt entry;
        /// SelectionChanged and PrimaryLedSelectionChanged replace these dictionaries with new
        /// instances rather than clearing them.
        /// </summary>
        public Dictionary<int, string> dicPrimaryLEDStatus = new Dictionary<int, string>();
        public Dictionary<int, string> dicSecondaryLEDStatus = new Dictionary<int, string>();
        /// <summary>
        /// Keys are positions, not IDs: 0 is the SelectStatusText placeholder when several types
        /// exist, and the first type in the repository list gets key 1.
        /// </summary>
        public Dictionary<int, string> dicLEDTypes = new Dictionary<int, string>();
        #endregion

        #endregion

        #region Constructor
        public ErrorCodeIdentificationViewModel(IAppNavigationService navigationService)
         : base(navigationService)
        {
            HeaderImage = "search.png";
            FooterHomeImage = "footer_home.png";
            FooterHomeTextColor = Color.FromHex("#DB271F");

            IsBackButtonVisible = true;
            IsLEDTypesVisible = false;

            IsPrimaryLEDStatusVisible = false;
            IsSecondaryLEDStatusVisible = false;

            // Both commands can run only while IsLoading is false, checked whenever CanExecute is
            // queried.
            OnClearCommand = new RelayCommand(OnClearCommandHandler, () => !IsLoading);
            OnFindCommand = new RelayCommand(OnFindCommandHandler, () => !IsLoading);
        }
        #endregion

        #region internal Methods
        /// <summary>
        /// Load Data of Error Code Identification based on selected Model Type and PCB Type
        /// </summary>
        internal async Task LoadData()
        {
            try
            {
                // All three dropdowns return to the normal colour before the rebuild, which also
                // replaces the dark grey set by Clear.
                SelectionBackgroundColor = (Color)Application.Current.Resources["DropDownBackColor"];
                PrimaryBackgroundColor = (Color)Application.Current.Resources["DropDownBackColor"];
                SecondaryBackgroundColor = (Color)Application.Current.Resources["DropDownBackColor"];
                IsSecondHeaderVisible = true;
                // Must finish first: SelectStatusText and SelectLEDDisplayText, used below as the
                // placeholder and the format string, come from it; if the format string is
                // missing, string.Format throws and the catch reports it.
                await BindLocalLanguage();

                var repo = await Repository.ModelTypeLEDTypesRepository.CreateAsync();
                var ledList = await repo.GetModelLEDTypeList(SelectedModelAndPCBType.ModelTypeDetail.ModelTypeID, SelectedModelAndPCBType.PCBType.ID);
                LedTypeList = ledList;
                // On a null or empty result nothing below runs, so dicLEDTypes and LedTypesList
                // keep their previous contents.
                if (ledList != null && ledList.Count > 0)
                {
                    dicLEDTypes.Clear();
                    // With one type, its picker stays hidden, the primary list is shown at once
                    // and no placeholder is added, so that type lands at index 0; with two or
                    // more, key 0 is the placeholder and the user must pick.
                    if (ledList.Count == 1)
                    {
                        IsLEDTypesVisible = false;
                        IsPrimaryLEDStatusVisible = true;
                        _isLedTypesVisible = false;
                    }
                    else
                    {
                        IsLEDTypesVisible = true;
                        _isLedTypesVisible = true;
                        dicLEDTypes.Add(0, SelectStatusText);
                    }
                    foreach (var item in ledList)
                    {
                        // Example: PrimaryDesc Red and SecondaryDesc Green give the DisplayText
                        // "Red & Green", and a SelectLEDDisplayText of "Select {0} LED" gives
                        // "Select Red LED" as the PrimaryDisplayText.
                        item.DisplayText = string.Format("{0} & {1}", item.PrimaryDesc ,item.SecondaryDesc);
                        item.PrimaryDisplayText = string.Format(SelectLEDDisplayText, item.PrimaryDesc);
                        item.SecondaryDisplayText = string.Format(SelectLEDDisplayText, item.SecondaryDesc);
                    }
                    LedTypeList = ledList;
                    // Keys start at 1 so they never collide with the placeholder at 0.
                    for (int i = 0; i <= ledList.Count - 1; i++)
                        dicLEDTypes.Add(i + 1, ledList[i].DisplayText);

                    // Each run builds a new list instance, so the reference check in the
                    // LedTypesList setter sees a change and raises the notification.
                    var ledTypesList = new List<string>();
                    foreach (var led in dicLEDTypes)
                    {
                        ledTypesList.Add(led.Value);
                    }
                    LedTypesList = ledTypesList;

                    // The only LED type is chosen at once, since its picker stays hidden.
                    if (ledList.Count == 1)
                        SelectedLEDType = ledTypesList[0];
                }
            }
            catch (Exception ex)
            {
                // Any failure here, such as a missing resource key or a failed query, is reported
                // through NotifyError instead of reaching the caller.
                NotifyError(ex.Message);
            }
            finally
            {
                IsExtraPanelVisible = false;
            }
        }

        /// <summary>
        /// Handler for selected LED Type, loads the Primary LED statuses and the LED images
        /// </summary>
        internal async Task SelectionChanged()
        {
            try
            {
                // Find stays hidden until a full new choice is made.
                IsFindButtonVisible = false;

                // The placeholder or an empty choice hides the primary list and stops before the
                // reset below.
                if (SelectedLEDType == SelectStatusText || string.IsNullOrEmpty(SelectedLEDType))
                {
                    IsPrimaryLEDStatusVisible = false;
                    return;
                }

                // Clears both status lists and dictionaries so no primary or secondary choice from
                // an earlier type survives a type change.
                PrimaryLEDStatusList = new List<string>();
                dicPrimaryLEDStatus = new Dictionary<int, string>();
                IsPrimaryLEDStatusVisible = false;
                SecondaryLEDStatusList = new List<string>();
                IsSecondaryLEDStatusVisible = false;
                dicSecondaryLEDStatus = new Dictionary<int, string>();

                if ((dicLEDTypes != null) && (dicLEDTypes.Count > 0))
                {
                    // Matches the shown text case-insensitively; First throws when no helper
                    // matches, and the catch reports it.
                    var selected = LedTypeList.First(f => f.DisplayText.ToLower() == SelectedLEDType.ToLower());
                    var repo = await Repository.ErrorCodeIdentifiersRepository.CreateAsync();
                    // The query takes only the model and PCB IDs, so the primary statuses listed
                    // are the same for every LED type; the chosen type sets only the prompt texts
                    // and images.
                    var results = await repo.GetPrimaryIdentifiers(SelectedModelAndPCBType.ModelTypeDetail.ModelTypeID, SelectedModelAndPCBType.PCBType.ID);
                    if (results != null && results.Count > 0)
                    {
                        // Key 0 is the prompt built from the type's primary description;
                        // IsPrimaryDefault recognises a choice of it, and
                        // PrimaryLedSelectionChanged then treats it as no choice.
                        dicPrimaryLEDStatus.Add(0, selected.PrimaryDisplayText);
                        SelectFirstLEDLabelText = selected.PrimaryDisplayText;
                        SecondaryItemZeroDisplayText = selected.SecondaryDisplayText;
                        // Only the English descriptions Red, Green and Yellow pick an image; any
                        // other value leaves the previous image in place.
                        if (selected.PrimaryDescEnglish == "Red")
                        {
                            PrimaryLEDImage = "circle_red.png";
                        }
                        else if (selected.PrimaryDescEnglish == "Green")
                        {
                            PrimaryLEDImage = "circle_green.png";
                        }
                        else if (selected.PrimaryDescEnglish == "Yellow")
                        {
                            PrimaryLEDImage = "circle_yellow.png";
                        }

                        if (selected.SecondaryDescEnglish == "Red")
                        {
                            SecondaryLEDImage = "circle_red.png";
                        }
                        else if (selected.SecondaryDescEnglish == "Green")
                        {
                            SecondaryLEDImage = "circle_green.png";
                        }
                        else if (selected.SecondaryDescEnglish == "Yellow")
                        {
                            SecondaryLEDImage = "circle_yellow.png";
                        }
                        foreach (var item in results)
                        {
                            // Keys are identifier IDs, so an ID of 0 or a repeated ID makes Add
                            // throw; the catch reports it and the primary list stays hidden.
                            dicPrimaryLEDStatus.Add(item.ID, item.Description);
                        }

                        var primaryStatusList = new List<string>();
                        foreach (var dis in dicPrimaryLEDStatus)
                        {
                            primaryStatusList.Add(dis.Value);
                        }
                        PrimaryLEDStatusList = primaryStatusList;
                        // Darkens the LED type dropdown to mark this step as done.
                        SelectionBackgroundColor = (Color)Application.Current.Resources["AppDarkGrey"];
                        IsPrimaryLEDStatusVisible = true;
                    }
                }

            }
            catch (Exception ex)
            {
                NotifyError(ex.Message);
            }

        }

        /// <summary>
        /// Handler for selcted index of Primary LED
        /// </summary>
        internal async Task PrimaryLedSelectionChanged()
        {
            try
            {
                // Resets only the secondary step and Find, since the primary list itself still
                // matches the chosen LED type.
                SecondaryLEDStatusList = new List<string>();
                IsSecondaryLEDStatusVisible = false;
                dicSecondaryLEDStatus = new Dictionary<int, string>();
                IsFindButtonVisible = false;

                if (LedTypeList.Count == 0)
                    return;

                // A choice of the primary prompt entry stops here, leaving the secondary list
                // hidden.
                if (await IsPrimaryDefault(LedType.PrimaryLED, SelectedPrimary))
                    return;

                if (dicPrimaryLEDStatus != null && dicPrimaryLEDStatus.Count > 0)
                {
                    // Example: a chosen text matching, case-insensitively, the entry stored under
                    // key 7 passes 7 as the primary identifier ID to GetSecondaryIdentifiers.
                    var primaryLED = dicPrimaryLEDStatus.First(f => f.Value.ToLower() == SelectedPrimary.ToLower());
                    var repo = await Repository.ErrorCodeIdentifiersRepository.CreateAsync();
                    var results = await repo.GetSecondaryIdentifiers(SelectedModelAndPCBType.ModelTypeDetail.ModelTypeID, SelectedModelAndPCBType.PCBType.ID, primaryLED.Key);
                    if (results != null && results.Count > 0)
                    {
                        // Key 0 holds the secondary prompt from SelectionChanged; as in the
                        // primary list, an identifier ID of 0 or a repeated ID makes Add throw
                        // into the catch.
                        dicSecondaryLEDStatus.Add(0, SecondaryItemZeroDisplayText);
                        foreach (var item in results)
                        {
                            dicSecondaryLEDStatus.Add(item.ID, item.Description);
                        }

                        var secondaryStatusList = new List<string>();
                        foreach (var dis in dicSecondaryLEDStatus)
                        {
                            secondaryStatusList.Add(dis.Value);
                        }
                        SecondaryLEDStatusList = secondaryStatusList;
                        PrimaryBackgroundColor = (Color)Application.Current.Resources["AppDarkGrey"];
                        IsSecondaryLEDStatusVisible = true;
                    }
                }

            }
            catch (Exception ex)
            {
                NotifyError(ex.Message);
            }
        }

        /// <summary>
        /// Handler for selected index of Secondary LED
        /// </summary>
        internal async Task SecondaryLedSelectionChanged()
        {
            try
            {
                // A choice of the secondary prompt hides Find and leaves the stored IDs unchanged.
                if (await IsPrimaryDefault(LedType.SecondaryLED, SelectedSecondary))
                {
                    IsFindButtonVisible = false;
                    return;
                }

                // Both IDs are looked up in the current dictionaries and kept for
                // OnFindCommandHandler, so Find has to follow this step; a text that matches no
                // entry makes First throw into the catch before Find is shown here.
                _primaryLEDID = dicPrimaryLEDStatus.First(f => f.Value.ToLower() == SelectedPrimary.ToLower()).Key;
                _secondaryLEDID = dicSecondaryLEDStatus.First(f => f.Value.ToLower() == SelectedSecondary.ToLower()).Key;

                SecondaryBackgroundColor = (Color)Application.Current.Resources["AppDarkGrey"];
                IsFindButtonVisible = true;
            }
            catch (Exception ex)
            {
                NotifyError(ex.Message);
            }
        }

        /// <summary>
        /// Handler for Clear Command
        /// </summary>
        private async void OnClearCommandHandler()
        {
            // Runs as async void from the command, so the caller cannot await it; LoadData reports
            // its own failures through NotifyError.
            SelectionBackgroundColor = (Color)Application.Current.Resources["AppDarkGrey"];
            PrimaryBackgroundColor = (Color)Application.Current.Resources["AppDarkGrey"];
            SecondaryBackgroundColor = (Color)Application.Current.Resources["AppDarkGrey"];

             // Clear rebuilds the LED type list through LoadData, which empties the LED type
             // choice; the pickers' chain then hides the status lists. Find stays hidden until a
             // new full choice.
             IsFindButtonVisible = false;
             await LoadData();
        }
        /// <summary>
        /// Handler for Find Command
        /// </summary>
        private async void OnFindCommandHandler()
        {
            try
            {
                // Uses the IDs stored by SecondaryLedSelectionChanged, not the current picker
                // texts.
                var repo = await Repository.ErrorCodeIdentifiersRepository.CreateAsync();
                var errorResults = await repo.GetErrorCodesWithPrimaryAndSeconday(SelectedModelAndPCBType.ModelTypeDetail.ModelTypeID, SelectedModelAndPCBType.PCBType.ID, _primaryLEDID, _secondaryLEDID);
                var errorIDs = new List<int>();
                // Example: three matching rows with ErrorCodeIDs 4, 9 and 9 give the list [4, 9,
                // 9], passed on unchanged; an empty result still navigates, with an empty list.
                foreach (var item in errorResults)
                {
                    errorIDs.Add(item.ErrorCodeID);
                }
                _navigationService.NavigateTo("ErrorDescriptionPage", errorIDs);
            }
            catch(Exception ex)
            {
                NotifyError(ex.Message);
            }
        }

        /// <summary>
        /// Check if Primary or Secondary is set to default
        /// </summary>
        internal async Task<bool> IsPrimaryDefault(LedType ledType, string selectedText)
        {
            // Returns true when the selection equals the prompt text of any loaded LED type,
            // reading SelectedPrimary or SelectedSecondary according to ledType; the comparison is
            // exact and case-sensitive, and with no LED types it returns false.
            bool isDefault = false;
            foreach (var Led in LedTypeList)
            {
                if (ledType == LedType.PrimaryLED)
                {
                    if (SelectedPrimary == Led.PrimaryDisplayText)
                    {
                        isDefault = true;
                        break;
                    }
                }
                else
                {
                    if (SelectedSecondary == Led.SecondaryDisplayText)
                    {
                        isDefault = true;
                        break;
                    }
                }
            }
            return isDefault;
        }

        /// <summary>
        /// Bind all the controls with content based on locally stored language/English Language
        /// </summary>
        internal async Task BindLocalLanguage()
        {
            try
            {
                // Each text below is picked by its code; First throws when a code is absent, so
                // the texts after it stay unset and the catch reports it.
                var results = await ReturnContentBlocks("ErrorCodeIdentificationPage");
                if (results != null && results.Count > 0)
                {
                    HeaderText = results.First(f => f.Code == "ErrorCodeIdentificationPage-Header").Description;
                    ButtonFindText= results.First(f => f.Code == "ErrorCodeIdentificationPage-FindButtonText").Description;
                    ButtonClearText = results.First(f => f.Code == "ErrorCodeIdentificationPage-ClearButtonText").Description;
                    SelectStatusText = results.First(f => f.Code == "ErrorCodeIdentificationPage-SelectStatusText").Description;
                    SelectLEDDisplayText = results.First(f => f.Code == "ErrorCodeIdentificationPage-SelectLEDDisplayText").Description;
                    string secondHeaderText = results.First(f => f.Code == "ErrorCodeIdentificationPage-SecondHeader").Description;
                    // Example: a model description "Model A" and the header text "Error codes"
                    // give "Model A : Error codes".
                    SecondHeaderText = string.Format("{0} : {1}", SelectedModelAndPCBType.ModelTypeDetail.Description, secondHeaderText);
                }
            }
            catch (Exception ex)
            {
                NotifyError(ex.Message);
            }
            finally
            {
                // LoadData ends the same way, so the extra panel is hidden whether or not loading
                // failed.
                IsExtraPanelVisible = false;
            }
        }
        #endregion
    }
}
