/*
 * Xamarin.Forms page that, when a start date is picked, asks its bound view model to reload the
 * logged-in user's tokens.
 */
using TorsaFen.Meta.ViewModel.Token;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Token
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListaTokenPage : ContentPage
    {
        public ListaTokenPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handler for the start-date picker's DateSelected event.
        /// </summary>
        private async void dpDataInicial_DateSelected(object sender, DateChangedEventArgs e)
        {
            try
            {
                // The cast uses "as", so an unbound page or one bound to another type yields null
                // and skips the reload.
                var viewModel = this.BindingContext as ListaTokenViewModel;
                if (viewModel != null)
                {
                    await viewModel.CarregarTokenDoUsuarioLogado();
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
