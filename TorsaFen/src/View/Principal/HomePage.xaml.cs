/*
 * Home screen bound to a new view model. Its picture button pushes a popup filter page through the
 * popup navigation service, built with that same view model, so both pages work on one state
 * object.
 */
using TorsaFen.Meta.ViewModel.Principal;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Principal
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
        public HomePage()
        {
            // Assigned before InitializeComponent so the XAML bindings find a context as they are
            // created.
            BindingContext = new HomeViewModel();
            InitializeComponent();
        }
        async void btnSelectPic_Clicked(object sender, EventArgs e)
        {
            try
            {
                var viewmodel = this.BindingContext as HomeViewModel;
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(new Filtro.FotoModalPage(viewmodel));
            }
            catch (Exception)
            {

            }
        }
    }
}
