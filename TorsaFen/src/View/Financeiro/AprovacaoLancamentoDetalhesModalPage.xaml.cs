/*
 * Shows one approval entry's details in a popup, bound through a new view model. A tap on the dim
 * background closes every popup on the stack, not only this one. If closing fails, the user sees
 * an alert with the reason.
 */
using TorsaFen.Meta.Modelo.Financeiro;
using TorsaFen.Meta.ViewModel.Financeiro;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Financeiro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AprovacaoLancamentoDetalhesModalPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        public AprovacaoLancamentoDetalhesModalPage(AprovacaoLancamento lancamento)
        {
            InitializeComponent();
            BindingContext = new AprovacaoLancamentoDetalhesModalViewModel { Lancamento = lancamento };
        }

        protected override bool OnBackgroundClicked()
        {
            CloseAllPopup();
            // Returning false leaves the close to PopAllAsync, as in the other popups.
            return false;
        }

        /// <summary>
        /// This is async void because the background-click override cannot await it. Any failure is
        /// therefore caught here and shown through DisplayAlert.
        /// </summary>
        private async void CloseAllPopup()
        {
            try
            {
                await PopupNavigation.Instance.PopAllAsync(true);
            }
            catch (Exception ex)
            {
                await DisplayAlert("ERRO", "Ocorreu um erro ao fechar o formulário. \n\nMotivo: " + ex.Message, "ENTENDI");
            }
        }
    }
}
