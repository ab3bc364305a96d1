// Stand-in for the Android sides of three plugins: Plugin.HtmlLabel's HtmlLabelRenderer,
// Plugin.Toasts' ToastNotificatorImplementation (a toast prints one line and completes at once),
// and Rg.Plugins.Popup's Popup.Init.
using System;
using System.Threading.Tasks;
using Android.Util;

namespace Plugin.HtmlLabel.Android
{
    public static class HtmlLabelRenderer
    {
        public static void Initialize()
        {
        }
    }
}

namespace Plugin.Toasts
{
    public interface IToastLayoutCustomRenderer
    {
    }

    public class ToastNotificatorImplementation : IToastNotificator
    {
        public static void Init(global::Android.App.Activity activity, IToastLayoutCustomRenderer customRenderer = null)
        {
        }

        public Task<bool> Notify(ToastNotificationType type, string title, string description, TimeSpan duration, object context = null, bool clickable = true)
        {
            Log.Print("TOAST " + type + " " + title + ": " + description);
            return Task.FromResult(true);
        }
    }
}

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        public static void Init(global::Android.Content.Context context, global::Android.OS.Bundle bundle)
        {
        }
    }
}
