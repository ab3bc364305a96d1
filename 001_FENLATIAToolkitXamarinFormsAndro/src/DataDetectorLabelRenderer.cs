/*
 * Shows a DataDetectorLabel on Android as a native TextView whose auto-link mask turns addresses,
 * phone numbers, URLs and email addresses in its text into tappable links. OnElementChanged builds
 * the TextView from the label's colors, font size and text, with the mask set before the text.
 * OnElementPropertyChanged reacts only to MatchType, rebuilding the mask and setting the text
 * again. SetDataDetectorType maps the DataDetectorTypes flags onto Android MatchOptions.
 */
using System.ComponentModel;
using Android.Text.Util;
using Android.Util;
using Android.Views;
using Android.Widget;
using FENLATIA.Toolkit.XamarinForms;
using FENLATIA.Toolkit.XamarinForms.Android;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(DataDetectorLabel), typeof(DataDetectorLabelRenderer))]

namespace FENLATIA.Toolkit.XamarinForms.Android
{
    class DataDetectorLabelRenderer : LabelRenderer
    {
        TextView tv;

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);

            // A null or other element leaves the control as the base renderer made it, and tv
            // stays unset.
            if (!(Element is DataDetectorLabel label))
                return;

            tv = new TextView(Forms.Context) { LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent) };
            tv.SetTextColor(label.TextColor.ToAndroid());
            tv.SetBackgroundColor(label.BackgroundColor.ToAndroid());
            // MatchType as set in markup applies from the start, before the text is set.
            tv.AutoLinkMask = MatchOptions.All;
            // Runs after the line above, so the label's MatchType overrides the All mask.
            SetDataDetectorType();
            tv.Text = label.Text;
            // Size is in density-independent pixels, so a FontSize of 14 shows as 14dp on any
            // screen density.
            tv.SetTextSize(ComplexUnitType.Dip, (float)label.FontSize);
            SetNativeControl(tv);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnElementPropertyChanged(sender, args);
            if (args.PropertyName == DataDetectorLabel.MatchTypeProperty.PropertyName)
            {
                // Example: a change to Url | Email gives a mask of WebUrls | EmailAddresses.
                SetDataDetectorType();
                // The mask links only text set after it, so the shown text is set again.
                tv.Text = ((DataDetectorLabel)Element).Text;
            }
        }

        void SetDataDetectorType()
        {
            if (!(Element is DataDetectorLabel label))
                return;

            // All and None replace the mask outright; any other value builds it from its flags
            // alone, so kinds set before are dropped.
            if (label.MatchType == DataDetectorTypes.All)
            {
                tv.AutoLinkMask = MatchOptions.All;
                return;
            }
            if (label.MatchType == DataDetectorTypes.None)
            {
                tv.AutoLinkMask = MatchOptions.None;
                return;
            }

            // Example: Address | PhoneNumber starts from None, then gains MapAddresses and
            // PhoneNumbers, so URLs and emails stay plain text.
            tv.AutoLinkMask = MatchOptions.None;
            if (label.MatchType.HasFlag(DataDetectorTypes.Address))
            {
                tv.AutoLinkMask |= MatchOptions.MapAddresses;
            }
            if (label.MatchType.HasFlag(DataDetectorTypes.PhoneNumber))
            {
                tv.AutoLinkMask |= MatchOptions.PhoneNumbers;
            }
            if (label.MatchType.HasFlag(DataDetectorTypes.Url))
            {
                tv.AutoLinkMask |= MatchOptions.WebUrls;
            }
            if (label.MatchType.HasFlag(DataDetectorTypes.Email))
            {
                tv.AutoLinkMask |= MatchOptions.EmailAddresses;
            }
        }
    }
}
