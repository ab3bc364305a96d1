using System;
using Xamarin.Forms;

namespace FENLATIA.Toolkit.XamarinForms
{
    /// <summary>
    /// A label whose platform renderer turns the kinds of data in MatchType into links.
    /// </summary>
    public class DataDetectorLabel : Label
    {
        public static readonly BindableProperty MatchTypeProperty =
            BindableProperty.Create(nameof(MatchType), typeof(DataDetectorTypes), typeof(DataDetectorLabel), DataDetectorTypes.All);

        public DataDetectorTypes MatchType
        {
            get { return (DataDetectorTypes)GetValue(MatchTypeProperty); }
            set { SetValue(MatchTypeProperty, value); }
        }
    }

    [Flags]
    public enum DataDetectorTypes
    {
        None = 0,
        PhoneNumber = 1,
        Url = 2,
        Address = 4,
        Email = 8,
        All = PhoneNumber | Url | Address | Email
    }
}
