// Stand-in for Android Support v4 (Xamarin.Android.Support.Compat): permission checks. A
// permission is granted when the app's AndroidManifest.xml (an embedded resource of the
// activity's assembly) declares it with uses-permission.
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Util;

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        private static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

        /// <summary>
        /// Unlike Android, which also needs a runtime grant for dangerous permissions, this stub
        /// counts a permission as granted once the manifest declares it.
        /// </summary>
        public static Permission CheckSelfPermission(Context context, string permission)
        {
            var assembly = context.GetType().Assembly;
            var name = assembly.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith("AndroidManifest.xml"));
            if (name == null)
            {
                return Permission.Denied;
            }
            using (var stream = assembly.GetManifestResourceStream(name))
            {
                var declared = XDocument.Load(stream).Root.Elements("uses-permission")
                    .Any(e => (string)e.Attribute(AndroidNs + "name") == permission);
                return declared ? Permission.Granted : Permission.Denied;
            }
        }
    }
}

namespace Android.Support.V4.App
{
    public static class ActivityCompat
    {
        /// <summary>
        /// Only logs; unlike Android, it shows no dialog and never calls back with a result.
        /// </summary>
        public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode)
        {
            Log.Print("PERMISSION REQUESTED " + string.Join(", ", permissions));
        }
    }
}
