/*
 * Shows a scanned barcode result. The constructor copies the array's first two entries onto the
 * locator's shared view model, then binds to it. On each appearance the page loads data and relays
 * the model's alert messages as dialogs.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace MiraDor.Views
{
    public partial class BarcodeScanResultPage : ContentPage
    {
		public BarcodeScanResultPage(string[] barcodeResult)
		{
			NavigationPage.SetHasNavigationBar(this, false);
			InitializeComponent();

			// Index 0 is the service code and index 1 the result. An array with fewer than two
			// entries throws here.
			App.Locator.BarcodeScanResult.ServiceCode = barcodeResult[0];
			App.Locator.BarcodeScanResult.BarcodeScanResult = barcodeResult[1];

            BindingContext = App.Locator.BarcodeScanResult;
        }

        private void BarcodeScanResult_DisplayAlertHandler1(object sender, string e)
        {
            DisplayAlert("", e, "OK");
        }

        /// <summary>
        /// The shared view model's alerts reach this page only while it is on screen.
        /// </summary>
        protected override async void OnAppearing()
        {
            // Subscribing before loading lets alerts raised during LoadData show as dialogs.
            App.Locator.BarcodeScanResult.DisplayAlertHandler += BarcodeScanResult_DisplayAlertHandler1;
            await App.Locator.BarcodeScanResult.LoadData();
        }

        protected override void OnDisappearing()
        {
            App.Locator.BarcodeScanResult.DisplayAlertHandler -= BarcodeScanResult_DisplayAlertHandler1;
        }
    }
}
