/*
 * Starts the Android app: the launcher activity initialises the HTML label, popup and toast
 * plugins and Xamarin.Forms, then loads the shared App.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Plugin.HtmlLabel.Android;
using Rg.Plugins.Popup;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace MiraDor.Droid
{
    [Activity(Label = "PELTETIX e-service",
                      Icon = "@drawable/icon",
                      MainLauncher = true,
                      ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MainActivity : FormsApplicationActivity

    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            HtmlLabelRenderer.Initialize();

            // Cung cấp mặc định popup page trên ứng dụng qua plugin
            Popup.Init(this, bundle);

            // LoadApplication below needs Forms initialised, so this must run before it.
            Forms.Init(this, bundle);

            // Đăng ký toast
            DependencyService.Register<Plugin.Toasts.ToastNotificatorImplementation>();
            // Registration lets shared code resolve the toast service; Init hands it this
            // activity.
            Plugin.Toasts.ToastNotificatorImplementation.Init(this);

            LoadApplication(new App());
        }
    }
}
