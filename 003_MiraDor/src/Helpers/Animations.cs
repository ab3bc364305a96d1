/*
 * Gives a tap a press effect: it shrinks to 85% and fades to 80% together over 80 ms, then
 * restores scale and then opacity.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MiraDor.Helpers
{
    public static class Animations
    {
        public static async Task StartButton(VisualElement ve)
        {
            await Task.WhenAll(ve.ScaleTo(0.85, 80), ve.FadeTo(0.8, 80));
            await ve.ScaleTo(1, 50);
            await ve.FadeTo(1, 50);
        }
    }
}
