/*
 * Checks that the app's custom controls get Android renderers that follow property changes. One
 * activity is built for the class, and each test makes an element, asks Platform for its renderer
 * with that activity, then sets properties and reads the native control. The label test walks a
 * table of MatchType values and the auto-link masks they must give. The picker test checks the
 * hint colour when the colour comes before the title, and when both come before the renderer.
 */
using System.Reflection;
using Android.Text.Util;
using FENLATIA.Toolkit.XamarinForms;
using MiraDor.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace MiraDor.Tests
{
    /// <summary>
    /// The exported renderers as the stand-in platform creates them for an element on screen, in
    /// this test's own load context: the app's assemblies loaded, then Forms.Init registers them.
    /// </summary>
    public class RendererTests
    {
        /// <summary>
        /// A static initializer runs once for the class, so both tests share one activity and one
        /// Forms.Init.
        /// </summary>
        private static readonly FormsApplicationActivity Activity = Init();

        private static FormsApplicationActivity Init()
        {
            // Forms.Init registers exported renderers only from assemblies already loaded, so
            // these loads must come before it or the custom renderers would not be found.
            Assembly.Load("MiraDor.Droid");
            Assembly.Load("FENLATIA.Toolkit.XamarinForms.Android");
            var activity = new FormsApplicationActivity();
            Forms.Init(activity, null);
            return activity;
        }

        /// <summary>MatchType set in markup applies from the start; a later value replaces the mask.</summary>
        [Fact]
        public void DataDetectorLabelMaskIsTheMatchTypeFromTheStartAndEachChangeReplacesIt()
        {
            // MatchType is set in the initializer before any renderer exists, so the first assert
            // shows the renderer applies it on creation, not only on a later change.
            var label = new DataDetectorLabel { Text = "Call 0800 123 456", MatchType = DataDetectorTypes.Email };
            using (var renderer = Platform.CreateRendererWithContext(label, Activity))
            {
                var view = Assert.IsAssignableFrom<LabelRenderer>(renderer).Control;
                Assert.Equal(MatchOptions.EmailAddresses, view.AutoLinkMask);
                // Each pair is a MatchType and the mask it must give, in an order where each mask
                // must replace the previous one rather than add to it: after All, Url must leave
                // WebUrls alone, and None must clear everything.
                var steps = new[]
                {
                    (DataDetectorTypes.All, MatchOptions.All),
                    (DataDetectorTypes.Url, MatchOptions.WebUrls),
                    (DataDetectorTypes.PhoneNumber | DataDetectorTypes.Address, MatchOptions.PhoneNumbers | MatchOptions.MapAddresses),
                    (DataDetectorTypes.None, MatchOptions.None),
                };
                foreach (var (type, mask) in steps)
                {
                    label.MatchType = type;
                    Assert.Equal(mask, view.AutoLinkMask);
                }
            }
        }

        [Fact]
        public void PickerHintTakesPlaceholderColorOnceItHasATitleEvenIfSetBeforeTheRenderer()
        {
            var picker = new PickerWithPlaceholderColor();
            using (var renderer = Platform.CreateRendererWithContext(picker, Activity))
            {
                var edit = Assert.IsAssignableFrom<PickerRenderer>(renderer).Control;
                // The colour is set while the picker has no title, and the hint colour stays 0.
                picker.PlaceholderColor = Color.Red;
                Assert.Equal(0, edit.CurrentHintTextColor);

                // Giving a title applies the colour stored earlier; 0xFFFF0000 is opaque red as an
                // ARGB int, cast unchecked because it exceeds int.MaxValue.
                picker.Title = "Select system type";
                Assert.Equal(unchecked((int)0xFFFF0000), edit.CurrentHintTextColor);

                // Once there is a title, each colour change applies at once: blue gives
                // 0xFF0000FF.
                picker.PlaceholderColor = Color.Blue;
                Assert.Equal(unchecked((int)0xFF0000FF), edit.CurrentHintTextColor);
            }

            // Title and colour are both set before the renderer exists, and the colour is there
            // from creation.
            var preset = new PickerWithPlaceholderColor { Title = "Select pipe size", PlaceholderColor = Color.Red };
            using (var renderer = Platform.CreateRendererWithContext(preset, Activity))
            {
                Assert.Equal(unchecked((int)0xFFFF0000), Assert.IsAssignableFrom<PickerRenderer>(renderer).Control.CurrentHintTextColor);
            }
        }
    }
}
