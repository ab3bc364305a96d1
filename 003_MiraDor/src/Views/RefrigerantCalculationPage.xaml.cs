/*
 * Shows refrigerant calculation results for the given calculation data through the
 * RefrigerantCalculationResult view model. The content grid stays hidden until the view model's
 * data has first loaded.
 */
using MiraDor.Model;
using MiraDor.Portable.Model;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiraDor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RefrigerantCalculationPage : ContentPage
    {
        public RefrigerantCalculationPage(ModelCalculationDTO modelCalculationData)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();

            // Hidden here and shown in OnAppearing after LoadData completes, so the first display
            // waits for loaded results; later appearances reload while the grid stays visible.
            GridContent.IsVisible = false;
            App.Locator.RefrigerantCalculationResult.ModelCalculationData = modelCalculationData;
            BindingContext = App.Locator.RefrigerantCalculationResult;
        }

        protected async override void OnAppearing()
        {
            await App.Locator.RefrigerantCalculationResult.LoadData();
            GridContent.IsVisible = true;
        }
    }
}
