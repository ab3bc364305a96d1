/*
 * Backs the settings screen. LoadData fills the localized labels, the Wi-Fi download toggle and
 * the list of active languages from the local repositories. The language command and SwitchToggled
 * write user changes back to the first stored settings row. IsLoading is the shared guard: it is
 * true while LoadData runs, which disables the language command and makes SwitchToggled skip its
 * write, so values loaded from storage are not saved straight back. LanguageDisplayHelper rows
 * raise change notifications, so the selection can move between rows without rebuilding the list.
 */
using MiraDor.Interfaces;
using MiraDor.Model;
using MiraDor.Repository;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;

using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight;

namespace MiraDor.ViewModels
{
    public class SettingsViewModel : BaseViewModel
    {
        /// <summary>
        /// Sets the fixed header and footer images for this page. The language command can execute
        /// only while IsLoading is false.
        /// </summary>
        public SettingsViewModel(IAppNavigationService navigationService) : base(navigationService)
        {
            HeaderImage = "settings_header.png";
            FooterHomeImage = "footer_home.png";
            IsBackButtonVisible = true;
            IsSecondHeaderVisible = false;
            OnDefaultLanguageSelectionCommand = new RelayCommand<int>(OnDefaultLanguageSelectionHandler, (parameter) => !IsLoading);
        }

        public ICommand OnDefaultLanguageSelectionCommand { get; set; }

        private ObservableCollection<LanguageDisplayHelper> _languagesList;
        public ObservableCollection<LanguageDisplayHelper> LanguagesList
        {
            get => _languagesList;
            set
            {
                if (_languagesList == value)
                    return;
                _languagesList = value;

                RaisePropertyChanged(() => LanguagesList);
            }
        }

        private string _languageText;
        public string LanguageText
        {
            get => _languageText;
            set
            {
                if (_languageText == value)
                    return;
                _languageText = value;

                RaisePropertyChanged(() => LanguageText);
            }
        }
        private string _downloadDataText;
        public string DownloadDataText
        {
            get => _downloadDataText;
            set
            {
                if (_downloadDataText == value)
                    return;
                _downloadDataText = value;

                RaisePropertyChanged(() => DownloadDataText);
            }
        }
        private bool _downloadData;
        /// <summary>
        /// This prop is bound to the toggle which it turns on/off the WIFI download
        /// </summary>
        public bool DownloadData
        {
            get => _downloadData;
            set
            {
                if (_downloadData == value)
                    return;
                _downloadData = value;

                RaisePropertyChanged(() => DownloadData);
            }
        }

        /// <summary>
        /// Loads labels first, then the settings row, then the languages. The languages are read
        /// only when a settings row exists, so without one LanguagesList stays unset and
        /// DownloadData keeps its default. Any exception is reported through NotifyError, and the
        /// finally block clears IsLoading even on failure, so the controls become usable again.
        /// </summary>
        internal async Task LoadData()
        {
            IsExtraPanelVisible = false;
            IsLoading = true;

            try
            {
                await SetLanguage();
              
                LocalApplicationSettingsRepository repoLAS = await LocalApplicationSettingsRepository.CreateAsync();
                
                List<LocalApplicationSettings> loc = await repoLAS.GetAll();
                if(loc != null && loc.Count > 0)
                {
                    // Only the first settings row is read here, as in every other method of this
                    // class that reads settings.
                    LocalApplicationSettings sett = loc.First();

                    // Assigned while IsLoading is still true, so a SwitchToggled call raised by
                    // this change does not write the value back.
                    DownloadData = sett.DownloadDataViaWIFI;

                    LanguagesRepository repo = await LanguagesRepository.CreateAsync();
                    List<Languages> languages = await repo.GetAll();
                    if (languages != null && languages.Count > 0)
                    {
                        // Only active languages are shown, and a row is marked selected when its
                        // ID equals the stored LanguageID. For example, languages 1 (active), 2
                        // (inactive) and 3 (active) with LanguageID 3 give rows 1 and 3, with only
                        // 3 selected.
                        ObservableCollection<LanguageDisplayHelper> veh = new ObservableCollection<LanguageDisplayHelper>();
                        foreach (Languages l in languages)
                        {
                            if (l.IsActive)
                            {
                                LanguageDisplayHelper item = new LanguageDisplayHelper();
                                item.ID = l.ID;
                                item.Description = l.Description;
                                item.IsSelected = l.ID == sett.LanguageID;
                                veh.Add(item);
                            }
                        }
                        // The whole collection is assigned at once, so the bound list receives a
                        // single property change.
                        LanguagesList = veh;
                    }

                }

            }
            catch (Exception e)
            {
                NotifyError(e.Message);
            }
            finally
            {
                IsLoading = false;
            }
        }



        /// <summary>
        /// Looks up label texts by content-block code. First throws InvalidOperationException when
        /// a code is absent. That exception passes up to LoadData's catch, and any labels after the
        /// failing lookup are left unset.
        /// </summary>
        private async Task SetLanguage()
        {
            List<ContentBlockHelper> h = await ReturnContentBlocks("SettingsPage");
            if (h != null && h.Count > 0)
            {
                HeaderText = h.First(f => f.Code == "SettingsPage-Header").Description;
                DownloadDataText = h.First(f => f.Code == "SettingsPage-DownloadDataText").Description;
                LanguageText = h.First(f => f.Code == "SettingsPage-LanguageText").Description;
               
               
            }

            h = await ReturnContentBlocks("LanguagePage");
            if (h != null && h.Count > 0)
            {
                SecondHeaderText = h.First(f => f.Code == "LanguagePage-Header").Description;
            }

            // HeaderText is assigned again from this lookup, so it ends with the value from this
            // last fetch.
            List<ContentBlockHelper> g = await ReturnContentBlocks("SettingsPage");
            if (g != null && g.Count > 0)
            {
                HeaderText = g.First(f => f.Code == "SettingsPage-Header").Description;
            }
        }

        /// <summary>
        /// Declared async void to fit the RelayCommand delegate, so no caller can observe its
        /// exceptions. Every failure must therefore be caught and reported here. The new LanguageID
        /// is saved first, and only after that are App.AppLanguageID and the row selection changed.
        /// </summary>
        private async void OnDefaultLanguageSelectionHandler(int id)
        {
            try
            {


                LocalApplicationSettingsRepository repo =
                    await LocalApplicationSettingsRepository.CreateAsync();

                List<LocalApplicationSettings> loc = await repo.GetAll();
                if (loc != null && loc.Count > 0)
                {
                    LocalApplicationSettings sett = loc.First();

                    sett.LanguageID = id;

                    await repo.Update(sett);

                    App.AppLanguageID = sett.LanguageID;

                    // Clears every selected row and then selects the rows matching id. Afterwards,
                    // only rows with the chosen ID show as selected.
                    foreach (LanguageDisplayHelper h in LanguagesList.Where(l => l.IsSelected))
                    {
                        h.IsSelected = false;
                    }

                    foreach (LanguageDisplayHelper hx in LanguagesList.Where(l => l.ID == id))
                    {
                        hx.IsSelected = true;
                    }
                }
            }
            catch (Exception e)
            {
                NotifyError(e.Message);
            }
        }

        
        /// <summary>
        /// Persists the current DownloadData value, so it must run after the toggle has updated
        /// that property. It does nothing while IsLoading is true, and it writes nothing when no
        /// settings row exists.
        /// </summary>
        public async Task SwitchToggled()
        {
            try
            {
                if (!IsLoading)
                {
              
                    LocalApplicationSettingsRepository repo =
                        await LocalApplicationSettingsRepository.CreateAsync();

                    List<LocalApplicationSettings> loc = await repo.GetAll();
                    if (loc != null && loc.Count > 0)
                    {
                        LocalApplicationSettings sett = loc.First();

                        sett.DownloadDataViaWIFI = DownloadData;

                        await repo.Update(sett);
                    }
                }
            }
            catch (Exception e)
            {
                NotifyError(e.Message);
            }
        }

    }


    /// <summary>
    /// A row in the language list. IsSelected raises PropertyChanged, so a row redraws in place
    /// when the selection handler changes it.
    /// </summary>
    public class LanguageDisplayHelper : ObservableObject
    {
        private string description;
        public int ID
        {
            get => id;
            set
            {
                if (id == value)
                    return;
                id = value;

                RaisePropertyChanged(() => ID);
            }
        }
        public string Description
        {
            get => description;
            set
            {
                if (description == value)
                    return;
                description = value;

                RaisePropertyChanged(() => Description);
            }
        }
        private bool isSelected;
        private int id;

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                if (isSelected == value)
                    return;
                isSelected = value;

                RaisePropertyChanged(() => IsSelected);
            }
        }
    }
}
