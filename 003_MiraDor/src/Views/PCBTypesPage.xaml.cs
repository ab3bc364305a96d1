/*
 * Stores the passed model detail as SelectedModelDetail on the ModelTypeDetail view model and
 * binds to it. It also awaits the view model's LoadData each time the page appears.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MiraDor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PCBTypesPage : ContentPage
    {
        public PCBTypesPage (MiraDor.Model.ModelTypeDetails modelTypeDetail) 
        {            
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent ();

            App.Locator.ModelTypeDetail.SelectedModelDetail = modelTypeDetail;
            BindingContext = App.Locator.ModelTypeDetail;
        }

        protected async override void OnAppearing()
        {
            await App.Locator.ModelTypeDetail.LoadData();
        }
    }
}
