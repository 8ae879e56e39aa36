/*
 * Asks for a second user's login and password to authorize an action. The caller sets
 * TypeViewModelExecutar, Acao and UsuarioLogado before the command runs. ComandoValidarPermissao
 * requires both fields and waits for ValidarUsuarioTemPermissao. On success it navigates to the
 * target view model and closes all popups; a refusal or an error only shows an alert and leaves
 * the popup open. ComandoExibirSenha toggles password visibility, the same way the login screen
 * does.
 */
using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.Cliente;
using TorsaFen.Meta.Excecao;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Modelo.Enumeradores;
using TorsaFen.Meta.Utilitarios.Extensions;
using TorsaFen.Meta.View;
using TorsaFen.Meta.View.Login;
using TorsaFen.Meta.View.Principal;
using Rg.Plugins.Popup.Services;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Login
{
    public class SenhaPerfilAcessoViewModel : AViewModel
    {
        #region :: Variaveis
        public const string Open = "Mostrar senha";
        public const string Close = "Ocultar senha";
        #endregion :: Variaveis

        #region :: Buscas
        /// <summary>
        /// View model opened on success; it has to be set before the command runs.
        /// </summary>
        public Type TypeViewModelExecutar { get; set; }
        public EAcaoTalleVex Acao { get; set; }
        /// <summary>
        /// The logged user's login and company feed the check; if it is not set, the check throws
        /// and shows the error alert.
        /// </summary>
        public IUsuario UsuarioLogado { get; set; }
        public string Login { get; set; }
        public string Senha { get; set; }
        public bool OcultarSenha { get; set; }
        #endregion :: Buscas

        #region :: Buscas
        public ICommand ComandoValidarPermissao { get; set; }
        public ICommand ComandoExibirSenha { get; set; }
        public string TextoBotao
        {
            get
            {
                // Password visible shows Close ("Ocultar senha"); hidden shows Open ("Mostrar
                // senha").
                if (!OcultarSenha) return Close;

                return Open;
            }
        }
        #endregion :: Buscas

        public SenhaPerfilAcessoViewModel() : base(typeof(TorsaFen.Meta.View.Perfil.SenhaPerfilAcessoPage))
        {
            // Starts with the password hidden.
            this.OcultarSenha = true;
            ComandoValidarPermissao = new Command(EventoValidarPermissao);
            ComandoExibirSenha = new Command(EventoMostrarSenha);
        }

        private async void EventoValidarPermissao()
        {
            try
            {
                AlterarStatusBotaoParaAguardando(true);

                if (!string.IsNullOrWhiteSpace(this.Login) && !string.IsNullOrWhiteSpace(this.Senha))
                {
                    bool usuarioPossuiPermissao = await ValidarUsuarioTemPermissao();
                    if (usuarioPossuiPermissao)
                    {
                        // Navigates first and only then pops every popup, including this one, so
                        // the target opens before the authorization screen closes.
                        await Navegar(this.TypeViewModelExecutar);
                        await PopupNavigation.Instance.PopAllAsync();
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Perfil de Acesso", "O usuário informado não tem permissão para acessar esta funcionalidade!", "ENTENDI");
                    }
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Perfil de Acesso", "Os campo Login e Senha são obrigatórios!", "ENTENDI");
                }
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Perfil de Acesso", $"Desculpe, ocorreu um erro ao buscar as informações do usuário.\n\nPor favor, tente novamente!\n\nMotivo: {ex.Message}", "ENTENDI");
            }
            finally
            {
                AlterarStatusBotaoParaAguardando(false);
            }
        }

        private async Task<bool> ValidarUsuarioTemPermissao()
        {
            // Every check waits a fixed 3 seconds before deciding, refusals included, and the
            // button stays in its waiting state the whole time.
            await Task.Delay(3000);

            if (string.IsNullOrWhiteSpace(this.Login))
            {
                return false;
            }

            // The logged user cannot authorize their own action; this is refused without a server
            // call. The comparison is ordinal and case-sensitive, so "ADMIN" against "admin" still
            // goes to the server.
            if (this.Login.Equals(this.UsuarioLogado.Login))
            {
                return false;
            }

            // The server decides from the action, the typed credentials and the logged user's
            // company.
            bool temPermissaoAcao = await FactoryClienteRest.Instancia.Login.ValidarPermissao(this.Acao, this.Login, this.Senha, this.UsuarioLogado.Empresa);
            return temPermissaoAcao;
        }

        private void EventoMostrarSenha()
        {
            // Toggles and notifies both properties by hand because the auto-properties do not
            // notify.
            this.OcultarSenha = !this.OcultarSenha;
            this.OnPropertyChanged(nameof(TextoBotao));
            this.OnPropertyChanged(nameof(OcultarSenha));
        }

        private void ValidarCnpjConfigurado()
        {
            int cnpjConfiguradoCount = ArquivosSistema.Instancia.PegarListaCNPJ.Count;
            if (cnpjConfiguradoCount == 0)
            {
                throw new SemCnpjConfiguracaoMetaException();
            }
        }

        private void RedirecionarPaginaPrincipal()
        {
            //mainPage
            NavigationPage navigationPagePrincipal = new NavigationPage(new MainPage())
            {
                BarTextColor = Color.White,
                BarBackgroundColor = Color.FromHex("#008BD7")
            };
            Application.Current.MainPage = navigationPagePrincipal;
        }

        private void RedirecionarPaginaConfiguracoes()
        {
            NavigationPage navigationeConfiguracao = new NavigationPage(new TorsaFen.Meta.View.ConfiguracaoPage())
            {
                BarTextColor = Color.White,
                BarBackgroundColor = Color.FromHex("#008BD7")
            };
            Application.Current.MainPage = navigationeConfiguracao;
        }
    }
}
