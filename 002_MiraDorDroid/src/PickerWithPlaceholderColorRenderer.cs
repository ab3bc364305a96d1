/*
 * Android renderer that gives PickerWithPlaceholderColor its placeholder colour by setting the
 * native hint text colour, once when the element is attached and again when PlaceholderColor or
 * Title changes. The colour is applied only while Title is set and the native control exists.
 */
using Android.Widget;
using MiraDor.Controls;
using MiraDor.Droid;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(PickerWithPlaceholderColor), typeof(PickerWithPlaceholderColorRenderer))]
namespace MiraDor.Droid
{
    public class PickerWithPlaceholderColorRenderer : PickerRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            // The base call creates Control, so it must run before Control is used below.
            base.OnElementChanged(e);
            // A colour and title set before the native view exists are applied here.
            if (e.NewElement is PickerWithPlaceholderColor picker && picker.Title != null && Control != null)
            {
                Control.SetHintTextColor(picker.PlaceholderColor.ToAndroid());
            }
        }

        protected override void OnElementPropertyChanged(object sender,
                                                 PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // A later change of either property applies the hint colour again.
            if (e.PropertyName == "PlaceholderColor" ||
                e.PropertyName == "Title")
            {
                // A sender of another type yields null and is skipped.
                var picker = sender as PickerWithPlaceholderColor;
                if (picker != null && picker.Title != null && Control != null)
                {
                    Control.SetHintTextColor(picker.PlaceholderColor.ToAndroid());
                }
            }
        }
    }
}
