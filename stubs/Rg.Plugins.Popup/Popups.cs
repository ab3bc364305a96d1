// Stand-in for the Rg.Plugins.Popup package (not served by any registry here): the popup page,
// its scale animation settings and the popup stack. Only the members the app calls.
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty AnimationProperty =
            BindableProperty.Create(nameof(Animation), typeof(IPopupAnimation), typeof(PopupPage));

        public IPopupAnimation Animation
        {
            get { return (IPopupAnimation)GetValue(AnimationProperty); }
            set { SetValue(AnimationProperty, value); }
        }
    }
}

namespace Rg.Plugins.Popup.Enums
{
    public enum MoveAnimationOptions
    {
        Center
    }
}

namespace Rg.Plugins.Popup.Animations
{
    public interface IPopupAnimation
    {
    }

    /// <summary>
    /// Only holds its settings: the stand-in shows popups without animating them.
    /// </summary>
    public class ScaleAnimation : IPopupAnimation
    {
        public double ScaleIn { get; set; }
        public double ScaleOut { get; set; }
        public MoveAnimationOptions PositionIn { get; set; }
        public MoveAnimationOptions PositionOut { get; set; }
        public uint DurationIn { get; set; }
        public uint DurationOut { get; set; }
        public Easing EasingIn { get; set; }
        public Easing EasingOut { get; set; }
        public bool HasBackgroundAnimation { get; set; }
    }
}

namespace Rg.Plugins.Popup.Services
{
    /// <summary>
    /// The open popups, the top one last. A popup is shown over the current page, with the
    /// application as its parent so that it finds the application's resources.
    /// </summary>
    public static class PopupNavigation
    {
        private static readonly List<PopupPage> _popupStack = new List<PopupPage>();

        public static IReadOnlyList<PopupPage> PopupStack => _popupStack;

        public static Task PushAsync(PopupPage page, bool animate = true)
        {
            page.Parent = Application.Current;
            _popupStack.Add(page);
            return Task.CompletedTask;
        }

        public static Task PopAsync(bool animate = true)
        {
            if (_popupStack.Count > 0)
            {
                _popupStack.RemoveAt(_popupStack.Count - 1);
            }
            return Task.CompletedTask;
        }
    }
}
