/*
 * Adds nothing to EntryCellRenderer, so every entry cell it handles is drawn just as the base
 * renderer draws it.
 */
using System.Runtime.CompilerServices;
using Android.App;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace FENLATIA.Toolkit.XamarinForms.Android
{
    public class EntryCellWithDoneButtonRenderer : EntryCellRenderer
    {
    }
}
