// Stand-in for Google Play Services Vision (Xamarin.GooglePlayServices.Vision): the barcode
// detector and the camera source. A started camera is the active one; what it "sees" (the
// device's scan command) goes to its detector's processor as one detected Barcode.
using Android.Content;
using Android.Gms.Vision.Barcodes;
using Android.Util;
using Android.Views;

namespace Android.Gms.Vision
{
    public abstract class Detector : Java.Lang.Object
    {
        private IProcessor _processor;

        public void SetProcessor(IProcessor processor)
        {
            _processor = processor;
        }

        internal void Detect(Detections detections)
        {
            _processor?.ReceiveDetections(detections);
        }

        public interface IProcessor
        {
            void ReceiveDetections(Detections detections);
            void Release();
        }

        public class Detections : Java.Lang.Object
        {
            public Detections(SparseArray detectedItems)
            {
                DetectedItems = detectedItems;
            }

            public SparseArray DetectedItems { get; }
        }
    }

    public class CameraSource : Java.Lang.Object
    {
        private static CameraSource _active;
        private readonly Detector _detector;

        private CameraSource(Detector detector)
        {
            _detector = detector;
        }

        public CameraSource Start(ISurfaceHolder surfaceHolder)
        {
            // The surface holder is ignored and no camera is opened, unlike Play Services, which
            // opens the camera and feeds preview frames to the detector; here the source only
            // becomes the one camera that See reports to.
            _active = this;
            return this;
        }

        public void Stop()
        {
            if (_active == this)
            {
                _active = null;
            }
        }

        /// <summary>The active camera sees a QR code holding the text; false when no camera runs.</summary>
        public static bool See(string rawValue)
        {
            if (_active == null)
            {
                return false;
            }
            var items = new SparseArray();
            items.Append(0, new Barcode { RawValue = rawValue });
            _active._detector.Detect(new Detector.Detections(items));
            return true;
        }

        public class Builder
        {
            private readonly Detector _detector;

            public Builder(Context context, Detector detector)
            {
                _detector = detector;
            }

            public Builder SetAutoFocusEnabled(bool autoFocusEnabled)
            {
                return this;
            }

            public Builder SetRequestedPreviewSize(int width, int height)
            {
                return this;
            }

            public CameraSource Build()
            {
                return new CameraSource(_detector);
            }
        }
    }
}

namespace Android.Gms.Vision.Barcodes
{
    public enum BarcodeFormat
    {
        QrCode = 256
    }

    public class Barcode : Java.Lang.Object
    {
        public string RawValue { get; set; }
    }

    public class BarcodeDetector : Detector
    {
        public class Builder
        {
            public Builder(Context context)
            {
            }

            public Builder SetBarcodeFormats(BarcodeFormat format)
            {
                // The format is ignored in this stub; the real builder limits which barcode
                // formats the detector reports.
                return this;
            }

            public BarcodeDetector Build()
            {
                return new BarcodeDetector();
            }
        }
    }
}
