/*
 * Drives the screen where the user enters how many indoor units of each active capacity size go
 * with a chosen VRF model. LoadData fills the page texts and builds one editable row per active
 * size. ValidateData parses each row's count, sums the counts and sets CanContinue only when the
 * total is above zero and within the model's connection limit. The next command relies on that
 * flag, turns the rows into a size-to-count map and passes it on to the VRF input page.
 * SelectedModel must be set before LoadData or ValidateData runs, because both read from it.
 */
using GalaSoft.MvvmLight.Command;
using MiraDor.Interfaces;
using MiraDor.Utils;
using MiraDor.Portable.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MiraDor.ViewModels
{
    public class RefrigerantVRFIndoorUnitsViewModel : BaseViewModel
    {
        #region Fields
        /// <summary>
        /// ValidateData resets this to false on each pass and sets it to true only after every row
        /// parses and the total passes both checks.
        /// </summary>
        private bool _canContinue;
        /// <summary>
        /// The three error texts are filled by LoadData from content blocks and stay null if no
        /// content comes back.
        /// </summary>
        string _errorNotANumber;
        string _errorNoUnits;
        string _errorTooManyUnits;
        private ObservableCollection<IndoorSizesWithUnitsDTO> _indoorSizesWithUnits;
        private string _mainErrorMessage;
        private bool _mainErrorMessageVisible;
        private string _nextText;
        private string _scrollText;
        private Model.Models _selectedModel;
        private string _modelText;

        #endregion

        #region Constructor
        public RefrigerantVRFIndoorUnitsViewModel(IAppNavigationService navigationService) : base(navigationService)
        {
            HeaderImage = "search.png";
            FooterHomeImage = "footer_home.png";
            FooterHomeTextColor = Color.FromHex("#DB271F");

            IsBackButtonVisible = true;

            OnNextCommand = new RelayCommand(OnNextCommandHandler);
        }
        #endregion Constructor

        #region Properties

        public ObservableCollection<IndoorSizesWithUnitsDTO> IndoorSizesWithUnits
        {
            get { return _indoorSizesWithUnits; }
            set
            {
                if (_indoorSizesWithUnits == value) return;
                _indoorSizesWithUnits = value;
                RaisePropertyChanged(() => IndoorSizesWithUnits);
            }
        }

        public Model.Models SelectedModel
        {
            get { return _selectedModel; }
            set
            {
                if (_selectedModel == value) return;
                _selectedModel = value;
                RaisePropertyChanged(() => SelectedModel);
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

        public string ScrollText
        {
            get { return _scrollText; }
            set
            {
                if (_scrollText == value) return;
                _scrollText = value;
                RaisePropertyChanged(() => ScrollText);
            }
        }

        public string ModelText
        {
            get { return _modelText; }
            set
            {
                if (_modelText == value) return;
                _modelText = value;
                RaisePropertyChanged(() => ModelText);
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

        public ICommand OnNextCommand { get; set; }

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
        #endregion

        #region Methods

        /// <summary>
        /// Being async void, callers cannot await completion, so every failure has to be caught and
        /// reported inside the method.
        /// </summary>
        public async void LoadData()
        {
            IsLoading = true;

            try
            {
                IsSecondHeaderVisible = true;
                string indoorUnitSizeFormatter = null;
                string quantityText = null;

                // Adding the content
                var content = await ReturnContentBlocks("RefrigerantVRFIndoorUnitsPage");

                // If a listed code is missing, First throws and control jumps to the catch, which
                // also skips building the rows below. With an empty content list, the texts and
                // row formatters simply stay null.
                if (content != null && content.Count > 0)
                {
                    HeaderText = content.First(f => f.Code == "RefrigerantVRFIndoorUnitsPage-HeaderText").Description;
                    SecondHeaderText = content.First(f => f.Code == "RefrigerantVRFIndoorUnitsPage-SecondHeaderText").Description;
                    indoorUnitSizeFormatter = content.First(f => f.Code == "RefrigerantVRFIndoorUnitsPage-IndoorUnitSizeFormatter").Description;
                    quantityText = content.First(f => f.Code == "RefrigerantVRFIndoorUnitsPage-QuantityText").Description;
                    NextText = content.First(f => f.Code == "RefrigerantVRFIndoorUnitsPage-NextText").Description;
                    _errorNotANumber = content.First(f => f.Code == "RefrigerantVRFIndoorUnitsPage-ErrorNotANumber").Description;
                    _errorTooManyUnits = content.First(f => f.Code == "RefrigerantVRFIndoorUnitsPage-ErrorTooManyUnits").Description;
                    _errorNoUnits = content.First(f => f.Code == "RefrigerantVRFIndoorUnitsPage-ErrorNoUnits").Description;
                    ScrollText = content.First(f => f.Code == "RefrigerantVRFIndoorUnitsPage-ScrollText").Description;
                }
                                
                // Inactive sizes are dropped, and the rest are sorted ascending by Size so that
                // rows appear smallest first.
                var indoors = (await (await Repository.IndoorUnitCapacitySizesRepository.CreateAsync())
                    .GetAll())
                    .Where(t => t.IsActive).OrderBy(t => t.Size)
                    .ToList();

                // A fresh collection is assigned before filling it, so the bound view swaps to the
                // new list and then sees each row added.
                IndoorSizesWithUnits = new ObservableCollection<IndoorSizesWithUnitsDTO>();

                foreach (var indoorUnit in indoors)
                {
                    IndoorSizesWithUnits.Add(new IndoorSizesWithUnitsDTO
                    {
                        Size = indoorUnit.Size,
                        Formatter = indoorUnitSizeFormatter,
                        Id = indoorUnit.ID,
                        QuantityText = quantityText,                        
                    });
                }

                // If SelectedModel is null, this throws after the rows are already built; the
                // catch reports it and the rows remain.
                ModelText = SelectedModel.Name;                
            }
            catch (Exception e)
            {
                NotifyError(e.Message);
            }
            finally
            {
                // The finally clears the loading state whether or not loading succeeded.
                IsLoading = false;
                IsExtraPanelVisible = false;
            }
        }

        /// <summary>
        /// Everything is recomputed from scratch so that an earlier error or true flag does not
        /// linger. Example with a limit of 8: counts "2", "" and "3" total 5, so CanContinue
        /// becomes true. Counts "6" and "3" total 9, which shows the too-many-units message.
        /// </summary>
        public void ValidateData()
        {
            int totalIndoors = 0;
            MainErrorMessageVisible = false;
            CanContinue = false;
            MainErrorMessage = "";

            foreach (var size in IndoorSizesWithUnits)
            {
                // A blank row counts as zero units rather than as an error.
                if (string.IsNullOrEmpty(size.Length))
                    continue;

                int x;
                // Only whole numbers of zero or more are accepted; "2.5", "two" or "-1" stops
                // validation at the first bad row with CanContinue still false.
                if (!int.TryParse(size.Length, out x) || x < 0)
                {
                    MainErrorMessageVisible = true;
                    MainErrorMessage = _errorNotANumber;
                    return;
                }
                totalIndoors += x;
            }

            // Equal to the limit still passes, so a total of 8 with a maximum of 8 is accepted.
            if (totalIndoors > SelectedModel.MaxConnectedIndoorUnits.Value)
            {
                MainErrorMessageVisible = true;
                MainErrorMessage = _errorTooManyUnits;
                return;
            }

            // A total of zero, whether from all blank rows or all "0", leaves CanContinue false
            // with no message. The no-units text appears only when next is pressed.
            CanContinue = (totalIndoors > 0);
        }

        /// <summary>
        /// Does not revalidate and trusts CanContinue as left by the last ValidateData call.
        /// </summary>
        private void OnNextCommandHandler()
        {
            if (!CanContinue)
            {
                MainErrorMessageVisible = true;
                MainErrorMessage = _errorNoUnits;
                return;
            }

            try
            {
                var indoorSizeWithLength = new Dictionary<int,int>(); ;
                foreach (var size in IndoorSizesWithUnits)
                {                                        
                    // Rows that do not parse, such as blanks, are left out of the map. A "0" row
                    // is still added with count 0.
                    if (!int.TryParse(size.Length, out int x))
                        continue;

                    // The map is keyed by Size, so if two rows share a size, Add throws and the
                    // catch reports it instead of navigating.
                    indoorSizeWithLength.Add(size.Size, x);         
                }
                
                // The model ID and the size-to-count map travel in this DTO to the next page,
                // which also receives the pipe lengths.
                var dto = new ModelCalculationDTO()
                {
                    IsVRF = true,
                    ModelID = SelectedModel.ID,
                    IndoorSizesWithUnits = indoorSizeWithLength                                                            
                };

                _navigationService.NavigateTo("RefrigerantVRFInputPage", dto);
            }
            catch (Exception e)
            {
                NotifyError(e.Message);
            }
        }
        #endregion Methods
    }
}
