using System;
using Xamarin.Forms;

namespace FENLATIA.Toolkit.XamarinForms
{
    /// <summary>
    /// A camera view that reports each QR code its platform renderer reads.
    /// </summary>
    public class QrScanner : View
    {
        public event EventHandler<QrScanResultEventArgs> OnScanResult;

        /// <summary>
        /// Called by the renderer with the code's text; the handler answers through callback
        /// whether scanning should stop.
        /// </summary>
        public void SendScanResult(string message, Action<bool> callback)
        {
            OnScanResult?.Invoke(this, new QrScanResultEventArgs { Message = message, Callback = callback });
        }
    }

    public class QrScanResultEventArgs : EventArgs
    {
        public string Message { get; set; }

        public Action<bool> Callback { get; set; }
    }
}
