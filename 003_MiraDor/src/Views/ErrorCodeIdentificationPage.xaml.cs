/*
 * Drives three chained pickers for LED type, primary LED status and secondary LED status through
 * the ErrorCodeIdentification view model. A change in one picker awaits the view model's matching
 * update and then selects the first entry of the next picker. That selection fires the next
 * picker's own handler, so one LED-type change can ripple down to the secondary list.
 */
using MiraDor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiraDor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ErrorCodeIdentificationPage : ContentPage
    {
        public ErrorCodeIdentificationPage(ModelAndPCBType modelAndPCBType)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();

            App.Locator.ErrorCodeIdentification.SelectedModelAndPCBType = modelAndPCBType;
            BindingContext = App.Locator.ErrorCodeIdentification;

            pckLEDTypes.SelectedIndexChanged += async (sender, args) => {
                await App.Locator.ErrorCodeIdentification.SelectionChanged();

                if (pckPrimaryLEDStatus.Items.Count > 0)
                {
                    pckPrimaryLEDStatus.SelectedIndex = 0;
                }
            };

            pckPrimaryLEDStatus.SelectedIndexChanged += async (sender, args) => {
                // SelectedItem is null when nothing is selected, for example at index -1 on an
                // emptied picker, and the handler then skips the reload.
                if(pckPrimaryLEDStatus.SelectedItem != null) 
                { 
                    await App.Locator.ErrorCodeIdentification.PrimaryLedSelectionChanged();

                    if (pckSecondaryLEDStatus.Items.Count > 0)
                    {
                        pckSecondaryLEDStatus.SelectedIndex = 0;
                    }
                }                                                
            };

            pckSecondaryLEDStatus.SelectedIndexChanged += (sender, args) => {
                if (pckSecondaryLEDStatus.SelectedItem != null) 
                {
                    App.Locator.ErrorCodeIdentification.SecondaryLedSelectionChanged();
                }
            };

            // The handlers are attached before this call, so any selection changed during loading
            // also runs the cascade.
            App.Locator.ErrorCodeIdentification.LoadData();
        }

        protected async override void OnAppearing()
        {
            
        }
    }
}
