/*
 * Displays terms and conditions. Their text, header and button labels are copied from the given
 * helper onto the shared view model before binding.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiraDor.Views
{
    public partial class PlainTermsAndConditionsPage : ContentPage
    {
		public PlainTermsAndConditionsPage(TACHelper tac)
		{
			NavigationPage.SetHasNavigationBar(this, false);
			
			InitializeComponent();

			App.Locator.PlainTermsAndConditions.TermsText = tac.TACText;
			App.Locator.PlainTermsAndConditions.HeaderText = tac.TACHeader;
			App.Locator.PlainTermsAndConditions.AcceptText = tac.TACAcceptText;
			App.Locator.PlainTermsAndConditions.DeclineText = tac.TACDeclineText;

			BindingContext = App.Locator.PlainTermsAndConditions;
		}

		protected override bool OnBackButtonPressed()
		{
			// Returning true consumes the hardware back button, so this page can't be left that
			// way.
			return true;
		}

    }
}
