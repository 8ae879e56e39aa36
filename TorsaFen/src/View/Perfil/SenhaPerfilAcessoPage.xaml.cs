/*
 * Popup page that makes its login entry capitalize every character, and closes every open popup
 * when the background is tapped, showing an alert if closing fails.
 */
using FFImageLoading.Forms;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Perfil
{
    public partial class SenhaPerfilAcessoPage : PopupPage
    {
        public SenhaPerfilAcessoPage()
        {
            InitializeComponent();
            txmLogin.Keyboard = Keyboard.Create(KeyboardFlags.CapitalizeCharacter);
        }

        /// <summary>
        /// Returning false skips the library's default close on background tap, leaving the
        /// PopAllAsync call below to close popups.
        /// </summary>
        protected override bool OnBackgroundClicked()
        {
            CloseAllPopup();
            return false;
        }

        /// <summary>
        /// Runs fire-and-forget, so the caller returns before the popups finish closing.
        /// </summary>
        private async void CloseAllPopup()
        {
            try
            {
                await PopupNavigation.Instance.PopAllAsync();
            }
            catch (Exception ex)
            {
                await DisplayAlert("ERRO", "Ocorreu um erro ao fechar o formulário. \n\nMotivo: " + ex.Message, "ENTENDI");
            }
        }
    }
    }
