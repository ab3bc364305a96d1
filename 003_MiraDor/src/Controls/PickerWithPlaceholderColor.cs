using Xamarin.Forms;

namespace MiraDor.Controls
{
    /// <summary>
    /// A picker whose title hint is drawn in PlaceholderColor.
    /// </summary>
    public class PickerWithPlaceholderColor : Picker
    {
        public static readonly BindableProperty PlaceholderColorProperty =
            BindableProperty.Create(nameof(PlaceholderColor), typeof(Color), typeof(PickerWithPlaceholderColor), Color.Default);

        public Color PlaceholderColor
        {
            get { return (Color)GetValue(PlaceholderColorProperty); }
            set { SetValue(PlaceholderColorProperty, value); }
        }
    }
}
