/*
 * Shows a live camera preview in a RelativeLayout and scans it for QR codes with the Play services
 * vision BarcodeDetector, handing the first decoded value to the QrScanner element.
 * OnElementChanged builds the SurfaceView, detector and CameraSource once, and registers this
 * renderer as both the surface callback and the detector's processor. The camera starts when the
 * surface is created, if camera permission is held, and stops when the surface is destroyed.
 * ReceiveDetections sets _processingCamera to drop detections while a result is handled. When
 * ScanResultCallback gets false, a 2.5 second timer clears the flag so scanning resumes.
 */
using System;
using Android.App;
using Android.Content;
using Android.Gms.Vision;
using Android.Gms.Vision.Barcodes;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using FENLATIA.Toolkit.XamarinForms;
using FENLATIA.Toolkit.XamarinForms.Android;
using Java.Interop;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AcrPermission = Android.Content.PM.Permission;
using S = System.Timers;
using RelativeLayout = Android.Widget.RelativeLayout;

[assembly: ExportRenderer(typeof(QrScanner), typeof(QrScannerRenderer))]

namespace FENLATIA.Toolkit.XamarinForms.Android
{
    public class QrScannerRenderer : ViewRenderer<QrScanner, RelativeLayout>, ISurfaceHolderCallback, Detector.IProcessor
    {
        const int RequestCameraPermisionId = 1001;
        readonly S.Timer _timer;
        BarcodeDetector _barcodeDetector;
        CameraSource _cameraSource;
        bool _processingCamera;
        SurfaceView _surfaceView;
        QrScanner _view;

        public QrScannerRenderer(Context context) : base(context)
        {
            // Interval is 2500 ms; the handler runs on a thread-pool thread and only clears the
            // flag.
            _timer = new S.Timer(2500);
            _timer.Elapsed += (sender, args) => { _processingCamera = false; };
        }

        public void ReceiveDetections(Detector.Detections detections)
        {
            if (_processingCamera)
            {
                return;
            }

            var qrCodes = detections.DetectedItems;
            // Empty frames return before the flag is set, so scanning carries on.
            if (qrCodes.Size() == 0)
            {
                return;
            }

            _processingCamera = true;

            // The device vibrates for 666 ms only if Vibrate permission is granted and it has a
            // vibrator.
            if (ContextCompat.CheckSelfPermission(Context, global::Android.Manifest.Permission.Vibrate) == AcrPermission.Granted)
            {
                var vibrator = (Vibrator)Context.GetSystemService(Context.VibratorService);
                if (vibrator.HasVibrator)
                {
                    vibrator.Vibrate(666);
                }
            }

            // When one frame holds several codes, only the item at index 0 is sent.
            _view?.SendScanResult(((Barcode)qrCodes.ValueAt(0)).RawValue, ScanResultCallback);
        }

        public void Release()
        {
        }

        public void SurfaceChanged(ISurfaceHolder holder, [GeneratedEnum] Format format, int width, int height)
        {
        }

        public void SurfaceCreated(ISurfaceHolder holder)
        {
            if (ContextCompat.CheckSelfPermission(Context, global::Android.Manifest.Permission.Camera) != AcrPermission.Granted)
            {
                // Context must be an Activity for this cast; the preview starts only on a later
                // SurfaceCreated with the permission held.
                ActivityCompat.RequestPermissions((Activity)Context, new[] { global::Android.Manifest.Permission.Camera }, RequestCameraPermisionId);
            }
            else
            {
                try
                {
                    // An InvalidOperationException from Start is swallowed, leaving no preview and
                    // no error shown.
                    _cameraSource.Start(_surfaceView.Holder);
                }
                catch (InvalidOperationException)
                {
                }
            }
        }

        public void SurfaceDestroyed(ISurfaceHolder holder)
        {
            _cameraSource.Stop();
        }

        public void ScanResultCallback(bool stopScan)
        {
            // True leaves _processingCamera set, so no further results are sent.
            if (!stopScan)
            {
                _timer.Enabled = true;
            }
        }

        protected override void OnElementChanged(ElementChangedEventArgs<QrScanner> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement == null)
            {
                return;
            }

            if (Control != null)
            {
                return;
            }

            _surfaceView = new SurfaceView(Context);
            var qrCodeView = new RelativeLayout(Context);

            qrCodeView.AddView(_surfaceView);
            var param = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            param.AddRule(LayoutRules.CenterInParent);
            _surfaceView.LayoutParameters = param;

            _barcodeDetector = new BarcodeDetector.Builder(Context).SetBarcodeFormats(BarcodeFormat.QrCode).Build();
            // Requests a 640 by 480 preview with auto focus; detector output goes to
            // ReceiveDetections.
            _cameraSource = new CameraSource.Builder(Context, _barcodeDetector).SetAutoFocusEnabled(true).SetRequestedPreviewSize(640, 480).Build();

            _surfaceView.Holder.AddCallback(this);
            _barcodeDetector.SetProcessor(this);

            SetNativeControl(qrCodeView);
            // Set last, so detections arriving before this reach no element.
            _view = e.NewElement;
        }
    }
}
