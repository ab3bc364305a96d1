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
        protected override void OnElementPropertyChanged(object sender,
                                                 PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // The hint colour is applied only when one of these two properties changes.
            if (e.PropertyName == "PlaceholderColor" ||
                e.PropertyName == "Title")
            {
                var picker = sender as PickerWithPlaceholderColor;
                // Control is null until the native view exists, and without a Title there is no
                // hint to colour.
                if (picker != null && picker.Title != null && Control != null)
                {
                    Control.SetHintTextColor(picker.PlaceholderColor.ToAndroid());
                }
            }
        }
    }
}
