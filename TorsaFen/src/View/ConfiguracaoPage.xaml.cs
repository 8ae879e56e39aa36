/*
 * Settings page whose button handler, once the user confirms an alert, calls
 * Dispositivo.CriarNovoRegistro and then pushes the main page if a logged-in user is stored, or
 * the login page if not. Any exception along that path ends in an error alert instead.
 */
using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.Utilitarios;
using TorsaFen.Meta.View.Login;
using TorsaFen.Meta.View.Principal;
using TorsaFen.Meta.ViewModel;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfiguracaoPage : ContentPage
    {
        public ConfiguracaoPage()
        {
            InitializeComponent();
            // Each page instance gets its own new view model.
            BindingContext = new ConfiguracaoViewModel();
        }

        private async void EventoAtualizarRegistro(object sender, EventArgs e)
        {

            try
            {
                // DisplayAlert yields true only when "Ok" is tapped, so cancelling leaves the
                // registration unchanged.
                Boolean isAtualizar = await App.Current.MainPage.DisplayAlert(
                "Atualizar Token", "Com a alteração do Token as notificações já geradas no servidor não serão recebidas, deseja continuar?", "Ok", "Cancelar");

                if (isAtualizar)
                {
                    Dispositivo.CriarNovoRegistro();

                    await DisplayAlert("TalleVex", "Dispositivo registrado com sucesso.", "ENTENDI");

                    // A null from ObterUsuarioLogado means no logged-in user, so navigation goes
                    // to login.
                    if (ArquivosSistema.Instancia.ObterUsuarioLogado() != null)
                    {
                        await Navigation.PushAsync(new MainPage());
                    }
                    else
                    {
                        await Navigation.PushAsync(new LoginPage());
                    }
                }
            }
            catch (Exception)
            {

                // The exception is discarded, so only this generic message reaches the user.
                await DisplayAlert("TalleVex", "Ocorreu um erro ao atualizar o registro do TalleVex.", "ENTENDI");
            }
        }
    }
}
