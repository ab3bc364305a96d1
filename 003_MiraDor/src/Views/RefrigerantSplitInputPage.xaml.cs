/*
 * Stores a model calculation entry for split input on the shared view model and binds to it. Each
 * time the page appears, it reloads that model's data.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using MiraDor.Model;
using MiraDor.Portable.Model;

namespace MiraDor.Views
{
    public partial class RefrigerantSplitInputPage : ContentPage
    {
		public RefrigerantSplitInputPage(ModelCalculationDTO model)
		{
			NavigationPage.SetHasNavigationBar(this, false);
			InitializeComponent();
			App.Locator.RefrigerantSplitInput.SelectedModel = model;

			BindingContext = App.Locator.RefrigerantSplitInput;
		}

		protected override async void OnAppearing()
		{
			await App.Locator.RefrigerantSplitInput.LoadData();
		}
    }
}
