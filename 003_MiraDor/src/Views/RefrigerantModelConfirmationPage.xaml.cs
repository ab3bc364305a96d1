/*
 * Lets the user confirm a model by choosing a system type and main and branch pipe sizes from
 * pickers. Each picker's index-changed handler copies the matching entry from the view model's
 * available list onto the shared view model. When nothing is selected, it writes null instead.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MiraDor.Controls;
using MiraDor.Model;

namespace MiraDor.Views
{
    public partial class RefrigerantModelConfirmationPage : ContentPage
    {
		public RefrigerantModelConfirmationPage(Models model)
		{
			NavigationPage.SetHasNavigationBar(this, false);
			InitializeComponent();
			App.Locator.RefrigerantModelConfirmation.SelectedModel = model;

			BindingContext = App.Locator.RefrigerantModelConfirmation;
		}

		protected override async void OnAppearing()
		{
			await App.Locator.RefrigerantModelConfirmation.LoadData();
		}

		void SystemTypePickerIndexChanged(System.Object sender, System.EventArgs e)
		{
			var selectedItem = sender as PickerWithPlaceholderColor;

			// A negative index means no selection and clears the choice. Otherwise the index maps
			// straight into the list, so index 2 picks AvailableSystemTypes[2]. The picker's items
			// must keep the same order as that list.
			if (selectedItem != null)
				App.Locator.RefrigerantModelConfirmation.SelectedSystemType = selectedItem.SelectedIndex < 0 ? null : App.Locator.RefrigerantModelConfirmation.AvailableSystemTypes[selectedItem.SelectedIndex];
			
		}

		void MainPipePickerIndexChanged(System.Object sender, System.EventArgs e)
		{
			var selectedItem = sender as PickerWithPlaceholderColor;

			if (selectedItem != null)
				App.Locator.RefrigerantModelConfirmation.SelectedMainPipeSize = selectedItem.SelectedIndex < 0 ? null : App.Locator.RefrigerantModelConfirmation.AvailableMainPipeSizes[selectedItem.SelectedIndex];
		}

		void BranchPipePickerIndexChanged(System.Object sender, System.EventArgs e)
		{
			var selectedItem = sender as PickerWithPlaceholderColor;

			if (selectedItem != null)
				App.Locator.RefrigerantModelConfirmation.SelectedBranchPipeSize = selectedItem.SelectedIndex < 0 ? null : App.Locator.RefrigerantModelConfirmation.AvailableBranchPipeSizes[selectedItem.SelectedIndex];

		}
    }
}
