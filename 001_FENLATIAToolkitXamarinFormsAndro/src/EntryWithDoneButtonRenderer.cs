/*
 * Adds nothing to EntryRenderer, so every entry it handles behaves and looks just as the base
 * Android entry renderer makes it.
 */
using System.Runtime.CompilerServices;
using Android.App;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace FENLATIA.Toolkit.XamarinForms.Android
{
    public class EntryWithDoneButtonRenderer : EntryRenderer
    {
    }
}
