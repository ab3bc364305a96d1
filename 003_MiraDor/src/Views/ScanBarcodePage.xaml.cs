/*
 * Shows a full-screen QR scanner whose header text comes from content blocks fetched each time the
 * page appears. Scanned messages go to the shared ScanBarcode view model's GetServiceCode, and the
 * scanner's callback receives whether that call succeeded. The constructor hands the page to the
 * view model before binding to it, and the scanner is rebuilt on every appearance and dropped on
 * disappearance.
 */
using FENLATIA.Toolkit.XamarinForms;
using GalaSoft.MvvmLight.Messaging;
using MiraDor.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiraDor.Views
{
    public partial class ScanBarcodePage : ContentPage
    {
        public ScanBarcodePage()
        {            
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            App.Locator.ScanBarcode.Page = this;            
            BindingContext = App.Locator.ScanBarcode;
        }
        protected override async void OnAppearing()
        {            
            base.OnAppearing();

            string ScaningText = string.Empty;
            string FlashButtonText = string.Empty;

            List<ContentBlockHelper> events = await App.Locator.ScanBarcode.ReturnContentBlocks("ScanBarcodePage");

            // A null or empty list leaves the default header in place, but in a non-empty list
            // each of the three codes must be present, or First throws.
            if ((events != null) && (events.Count > 0))
            {
                App.Locator.ScanBarcode.HeaderText = (events.First(x => x.Code == "ScanBarcodePage-Header")).Description;
                ScaningText = (events.First(x => x.Code == "ScanBarcodePage-ScaningText")).Description;
                FlashButtonText = (events.First(x => x.Code == "ScanBarcodePage-FlashButtonText")).Description;

            }
            
            var qrScanner = new FENLATIA.Toolkit.XamarinForms.QrScanner();

            qrScanner.OnScanResult += (sender, args) =>
            {
                // The view model call and the scanner callback both run on the main thread.
                Device.BeginInvokeOnMainThread(async () => {
                    bool IsSuccess = await App.Locator.ScanBarcode.GetServiceCode(args.Message);
                    args.Callback?.Invoke(IsSuccess);                    
                });

            };

            // set content of page
            this.Content = qrScanner;

        }
        protected override void OnDisappearing()
        {
            // Clearing Content releases the scanner, so the next OnAppearing builds a fresh one.
            this.Content = null;
            base.OnDisappearing();
        }
    }
}
