/*
 * Shows the outcome of an email send in a popup that binds to itself. When it appears, it loads
 * text blocks for "SendEmailPopup" and picks the success or failure message by _emailResult.
 * Pressing OK closes the popup and then raises ItIsDone.
 */
using System;
using System.ComponentModel;
using System.Linq;
using MiraDor.Repository;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiraDor.Portable.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmailResultPopup : Rg.Plugins.Popup.Pages.PopupPage, INotifyPropertyChanged
    {
        private string _okButtonText;

        /// <summary>
        /// Decides which of the two stored texts ResultText reads and writes, so it should be set
        /// before the popup appears.
        /// </summary>
        internal bool _emailResult;

        private string _resultBadText;

        private string _resultOkText;

        public EmailResultPopup()
        {
            InitializeComponent();
            BindingContext = this;
        }

        public string OkButtonText
        {
            get => _okButtonText;
            set
            {
                if (_okButtonText == value)
                {
                    return;
                }

                _okButtonText = value;
                // A null property name tells bindings that every property changed, which also
                // refreshes ResultText.
                OnPropertyChanged(null);
            }
        }

        public string ResultText
        {
            get => _emailResult ? _resultOkText : _resultBadText;
            // Writes into the slot chosen by the current _emailResult, leaving the other text
            // untouched.
            set
            {
                if (_emailResult)
                {
                    if (_resultOkText == value)
                    {
                        return;
                    }

                    _resultOkText = value;
                }
                else
                {
                    if (_resultBadText == value)
                    {
                        return;
                    }

                    _resultBadText = value;
                }

                OnPropertyChanged(null);
            }
        }

        internal event ItIsDoneDelegate ItIsDone;

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            ContentBlocksRepository repository = await ContentBlocksRepository.CreateAsync();

            var result = await repository.GetContenBlocks("SendEmailPopup");

            // With no blocks, the texts keep whatever values they already had.
            if (result == null || result.Count <= 0)
            {
                return;
            }

            // First throws if a code is missing. These two fields raise no notification, so the
            // view picks them up only through the OkButtonText setter that follows, and only when
            // that text actually changes.
            _resultOkText = result.First(f => f.Code == "SendEmailPopup-ResultOkText").Description;
            _resultBadText = result.First(f => f.Code == "SendEmailPopup-ResultBadText").Description;
            OkButtonText = result.First(f => f.Code == "SendEmailPopup-OkButtonText").Description;
        }

        private async void OnBtnOkClick(object sender, EventArgs e)
        {
            // Removes the popup before ItIsDone handlers run.
            await PopupNavigation.PopAsync();
            ItIsDone?.Invoke();
        }

        internal delegate void ItIsDoneDelegate();
    }
}
