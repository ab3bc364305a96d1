/*
 * Turns scanned barcode text into a service code and opens the result page with that code and the
 * full text, carriage returns changed to newlines. Labelled parsing is tried first and a simpler
 * colon-based parse second; true means navigation happened, and false means BarcodeScanError was
 * reported.
 */
using MiraDor.Interfaces;
using System;
using System.Threading.Tasks;

namespace MiraDor.ViewModels
{
    public class ScanBarcodeViewModel : BaseViewModel
    {
        #region Constructor
        public ScanBarcodeViewModel(IAppNavigationService navigationService) : base(navigationService)
        {
            HeaderImage = "home.png";
            FooterHomeImage = "footer_home_grey.png";
            FooterHomeTextColor = Xamarin.Forms.Color.FromHex("#474747");

            IsBackButtonVisible = true;
            IsSecondHeaderVisible = false;
        }
        #endregion Constructor

        #region Methods
        internal async Task LoadData()
        {
            IsExtraPanelVisible = false;
        }


         public async Task<bool> GetServiceCode(string barcodeResult)        
        {
            // A full-width colon is turned into an ASCII colon so that both parses can find ":".
            barcodeResult = barcodeResult.Replace("：", ":");

            try
            {
                // SERVICECODE:HRC0543 SERIALNO.:BTA8DY161-8
                var upper = barcodeResult.Replace(" ", string.Empty).Replace("\r", string.Empty).ToUpperInvariant();
                var indexStart = upper.IndexOf("SERVICECODE:", StringComparison.Ordinal);
                var indexEnd = upper.IndexOf("SERIALNO.:", StringComparison.Ordinal);
                var servicecode = upper.Substring(indexStart, indexEnd - indexStart)
                    .Replace("SERVICECODE:", string.Empty)
                    .Split('/')[0];

                var args = new [] { servicecode, barcodeResult.Replace("\r", "\n") };

                _navigationService.NavigateTo("BarcodeScanResultPage", args);

                return true;
            }
            catch
            {
                try
                {
                    // The fallback takes the text after the first colon up to the first carriage
                    // return, or from the start if there is no colon. Without a carriage return
                    // the length is negative and this throws too.
                    var indexStart = barcodeResult.IndexOf(":", StringComparison.Ordinal) + 1;
                    var indexEnd = barcodeResult.IndexOf("\r", StringComparison.Ordinal);

                    var servicecode = barcodeResult.Substring(indexStart, indexEnd - indexStart)
                        .Split('/')[0];

                    var args = new[] {servicecode, barcodeResult.Replace("\r", "\n")};

                    _navigationService.NavigateTo("BarcodeScanResultPage", args);

                    return true;
                }
                catch
                {
                    NotifyError(BarcodeScanError);
                    return false;
                }
            }
        }
        #endregion Methods
    }
}
