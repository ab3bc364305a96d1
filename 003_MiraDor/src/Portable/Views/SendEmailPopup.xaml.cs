/*
 * Shows a popup that collects an email address, checks it, and asks the web API to email the
 * calculation result held in _calculationResult. OnAppearing loads the localized texts and clears
 * the input. The send handler validates the address, builds a query string from the result, posts
 * it and shows EmailResultPopup with the boolean reply. The popup is its own binding source, and
 * the EmailText setter and the send handler share the error state in IsEmailInvalid and ErrorText.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using MiraDor.Model;
using MiraDor.Portable.Model;
using MiraDor.Repository;
using MiraDor.Services.Core;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.Xaml;

// ReSharper disable once CheckNamespace

namespace MiraDor.Portable.Views
{
    // ReSharper disable once RedundantExtendsListEntry
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SendEmailPopup : INotifyPropertyChanged
	{
	    /// <summary>
	    /// This file never assigns it, so it must be set before Send is pressed. Its ModelType
	    /// chooses which query layout is sent.
	    /// </summary>
	    internal ModelCalculationResultDTO _calculationResult;

	    private string _cancelButtonText;

	    private string _emailPlaceHolderText;

	    /// <summary>
	    /// Holds the parsed server reply. It is false when the request fails or the reply is not a
	    /// boolean.
	    /// </summary>
	    private bool _emailResult;

	    private string _emailText;

	    /// <summary>
	    /// The EmailText setter compares ErrorText against this text so that typing hides only the
	    /// empty-address error.
	    /// </summary>
	    private string _emptyEmailText;

	    private string _errorText;

	    private string _incorrectEmailText;

	    private bool _isEmailInvalid;

	    private string _sendButtonText;

        /// <summary>
        /// It is matched against lowercased input, so the [a-z] classes also cover uppercase
        /// letters. The local part is either quoted or dotted with no two dots in a row, and it
        /// starts and ends with a letter or digit. The domain is either a bracketed IPv4 literal or
        /// dotted labels ending in a 2 to 24 character top label.
        /// </summary>
        private static readonly Regex EmailRegex = new Regex(
            @"^(?(\"")(\"".+?(?<!\\)\""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))" +
                 @"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$");

        public SendEmailPopup()
		{
			InitializeComponent();
		    // Lets the XAML bind straight to this popup's properties, which raise PropertyChanged.
		    BindingContext = this;
		}

	    public string ErrorText
	    {
	        get => _errorText;
            set
	        {
	            if (_errorText == value) return;
	            _errorText = value;
	            OnPropertyChanged();
	        }
	    }

	    public string EmailPlaceHolderText
	    {
	        get => _emailPlaceHolderText;
	        set
	        {
	            if (_emailPlaceHolderText == value) return;
	            _emailPlaceHolderText = value;
                OnPropertyChanged();
	        }
	    }

	    public event PropertyChangedEventHandler PropertyChanged;

	    public bool IsEmailInvalid
	    {
	        get => _isEmailInvalid;
	        set
	        {
	            if (_isEmailInvalid == value) return;
	            _isEmailInvalid = value;
	            OnPropertyChanged();
	        }
	    }

	    public string EmailText
	    {
	        get => _emailText;
            set
	        {
	            if (_emailText == value) return;
	            _emailText = value;
	            // Clearing the field removes any error. Otherwise only the empty-address error is
	            // hidden while typing; an incorrect-format error stays until the next send.
	            if (string.IsNullOrEmpty(value))
	            {
	                IsEmailInvalid = false;
                    ErrorText = string.Empty;
	            }
	            else if (IsEmailInvalid && ErrorText == _emptyEmailText)
	            {
	                IsEmailInvalid = false;
                    ErrorText = string.Empty;
	            }

                OnPropertyChanged();
            }
        }

	    public string CancelButtonText
	    {
	        get => _cancelButtonText;
	        set
	        {
	            if (_cancelButtonText == value) return;
	            _cancelButtonText = value;
	            OnPropertyChanged();
	        }
	    }

	    public string SendButtonText
	    {
	        get => _sendButtonText;
	        set
	        {
	            if (_sendButtonText == value) return;
	            _sendButtonText = value;
	            OnPropertyChanged();
	        }
	    }

	    protected override async void OnAppearing()
	    {
            base.OnAppearing();

            // Texts are looked up by this class name. First throws when any of the five codes is
            // missing, and in this async void override that exception reaches no caller. A null or
            // empty list leaves the texts unchanged, so they are null on the first showing.
            var manager = await ContentBlocksRepository.CreateAsync();

	        var contentBlockHelpers = await manager.GetContenBlocks(nameof(SendEmailPopup));

	        if (contentBlockHelpers != null && contentBlockHelpers.Count > 0)
	        {
	            CancelButtonText =
	                contentBlockHelpers.First(f => f.Code == "SendEmailPopup-CancelButtonText").Description;
	            SendButtonText = contentBlockHelpers.First(f => f.Code == "SendEmailPopup-SendButtonText").Description;
	            _incorrectEmailText = contentBlockHelpers.First(f => f.Code == "SendEmailPopup-IncorrectEmailText")
	                .Description;
	            _emptyEmailText = contentBlockHelpers.First(f => f.Code == "SendEmailPopup-EmptyEmailText").Description;
	            EmailPlaceHolderText = contentBlockHelpers.First(f => f.Code == "SendEmailPopup-EmailPlaceHolderText")
	                .Description;
	        }

	        // Resets the field on every appearance so an earlier address or error does not carry
	        // over.
	        EmailText = "";
            ErrorText = "";
	        IsEmailInvalid = false;
	    }

	    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
	    {
	        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
	    }

        private async void OnBtnCancelClick(object sender, EventArgs e)
        {
            // Pops the top popup without sending.
            await PopupNavigation.PopAsync();
        }

	    private async void OnBtnSendClick(object sender, EventArgs e)
	    {
	        // This check comes before the pattern so the empty message wins over the format
	        // message.
	        if (string.IsNullOrEmpty(EmailText))
	        {
	            IsEmailInvalid = true;
	            ErrorText = _emptyEmailText;
	            return;
	        }

            // Lowercasing is used only for matching; the address is sent as the user typed it.
            if (EmailRegex.Match(EmailText.ToLowerInvariant()).Success)
            {
                IsEmailInvalid = false;
            }
            else
	        {
	            ErrorText = _incorrectEmailText;
                IsEmailInvalid = true;
	            return;
	        }

	        using (var httpClient = new HttpClient())
	        {
	            var database = await LocalApplicationSettingsRepository.CreateAsync();

	            // First throws if no local settings are stored, because the token is read from the
	            // first entry.
	            var currentSettings = await database.GetAll();

	            var url = await ApiUri.Create("calculations/email");
	            var token = currentSettings.First().WebAPIToken;
	            httpClient.BaseAddress = new Uri(url);
	            httpClient.DefaultRequestHeaders.Accept.Clear();
	            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
	            httpClient.DefaultRequestHeaders.Authorization = Synchronisation.AuthenticationHeader();
	            httpClient.DefaultRequestHeaders.Add("WebApiToken", token);

	            // Escapes characters such as & and + so the address cannot break the query string.
	            var escapedEmail = Uri.EscapeDataString(EmailText);

	            string uri;

	            // Split models send every value. Other models leave the pipe and factory fields
	            // empty and force showInfo=false. InvariantCulture keeps decimals as 12.5 rather
	            // than 12,5 on comma locales.
	            if (_calculationResult.ModelType == "Split")
	            {
	                uri = string.Format(CultureInfo.InvariantCulture,
	                    "?email={0}&pipeLength={1}&maxPipeLength={2}&additionalCharge={3}&factoryCharge={4}&totalCharge={5}&totalWeight={6}&showInfo={7}&modelName={8}&modelType={9}",
	                    escapedEmail, _calculationResult.TotalPipeLength, _calculationResult.MaxPipeLength,
	                    _calculationResult.AdditionalLengthCharge, _calculationResult.FactoryChargeKg,
	                    _calculationResult.TotalCharge, _calculationResult.TotalWeight, _calculationResult.ShowInformation,
	                    _calculationResult.ModelName, _calculationResult.ModelType);
	            }
	            else
	            {

	                uri = string.Format(CultureInfo.InvariantCulture,
	                    "?email={0}&pipeLength=&maxPipeLength=&additionalCharge={1}&factoryCharge=&totalCharge={2}&totalWeight={3}&showInfo=false&modelName={4}&modelType={5}",
	                    escapedEmail,
	                    _calculationResult.AdditionalLengthCharge, _calculationResult.TotalCharge,
	                    _calculationResult.TotalWeight, _calculationResult.ModelName, _calculationResult.ModelType);
                }

	            // All data travels in the query string, so the body is null. The relative "?..."
	            // resolves against BaseAddress. A server that cannot be reached or does not answer
	            // counts as a failed send.
	            HttpResponseMessage response = null;
	            try
	            {
	                response = await httpClient.PostAsync(uri, null);
	            }
	            catch (HttpRequestException)
	            {
	            }
	            catch (OperationCanceledException)
	            {
	            }
                if (response != null && response.IsSuccessStatusCode)
	            {
	                var data = await response.Content.ReadAsStringAsync();
	                // bool.TryParse ignores case and surrounding whitespace, so a body of True
	                // gives true. A JSON-quoted "true", with its quote marks, fails and leaves
	                // _emailResult false.
	                bool.TryParse(data, out _emailResult);
                }
	            else
	            {
	                _emailResult = false;
	            }

	            // Hands the outcome to the result popup, which shows success or failure.
	            var emailResultPopup = new EmailResultPopup
	            {
	                _emailResult = _emailResult
	            };

	            // After a successful send, one more popup is popped once the result popup raises
	            // ItIsDone. On failure nothing is popped, so this popup stays open for another
	            // try.
	            emailResultPopup.ItIsDone += async () =>
	            {
                    if (_emailResult)
                    {
                        await PopupNavigation.PopAsync();
                    }
	            };

                await PopupNavigation.PushAsync(emailResultPopup);
            }
	    }
	}
}
