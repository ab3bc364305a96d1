using Xamarin.Forms;

namespace SelteBex
{
	/// <summary>
	/// Outside iOS the default Frame shadow stays and no outline is drawn.
	/// </summary>
	public class NoShadowFrame : Frame
    {
		public NoShadowFrame ()
		{
			//if iOS device, add outline and remove the shadow
			if (Device.RuntimePlatform == Device.iOS) {
				OutlineColor = Color.Silver;
				HasShadow = false;
			}

			HorizontalOptions = LayoutOptions.Fill;
			VerticalOptions = LayoutOptions.Fill;
			BackgroundColor = Color.White;
		}
	}
}
