/*
 * Shows, in a popup, a key string passed to the constructor and lets the user copy it to the
 * clipboard. Tapping the background or the close image pops every open popup, and a failed close
 * is reported in an alert.
 */
using TorsaFen.Meta.ViewModel.Token;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Runtime.ExceptionServices;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Principal.Filtro
{
    public partial class TokenModalPage : PopupPage
    {
        public TokenViewModel ViewModel { get; set; }

        public TokenModalPage(TokenViewModel viewModel, string chave)
        {
            this.ViewModel = viewModel;
            this.InitializeComponent();
            this.lblToken.Text = chave;
        }

        protected override bool OnBackgroundClicked()
        {
            CloseAllPopup();
            return false;
        }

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

        private void CloseImage_Clicked(object sender, EventArgs e)
        {
            CloseAllPopup();
        }

        /// <summary>
        /// The button switches to a blue COPIADO label only when the clipboard reports text after
        /// the copy. Any exception is swallowed, which leaves the button as it was.
        /// </summary>
        private async void EventoCopiarToken(object sender, EventArgs e)
        {
            try
            {
                await Clipboard.SetTextAsync(this.lblToken.Text);
                if (Clipboard.HasText)
                {
                    btnCopiar.Text = "COPIADO";
                    btnCopiar.TextColor = Color.Blue;
                }
            }
            catch
            {
                
            }
        }
    }
}
