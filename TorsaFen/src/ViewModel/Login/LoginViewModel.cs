/*
 * Drives the login screen. The constructor prefills Login from the stored last login, and
 * ComandoLogar runs EventoLogar: it saves the typed login, requires a configured CNPJ, asks the
 * REST client for the users matching the credentials, then gathers all their companies. With
 * exactly one company it validates the license, attaches profile and last-login date, saves the
 * user and swaps the app's main page. With several it navigates to SelecaoEmpresaPadraoViewModel
 * and hands over the list, which finishes the login there. Every failure ends as an alert, and the
 * button's waiting state is reset at the end. ComandoExibirSenha toggles password visibility.
 */
using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.Cliente;
using TorsaFen.Meta.Excecao;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Utilitarios.Extensions;
using TorsaFen.Meta.View;
using TorsaFen.Meta.View.Login;
using TorsaFen.Meta.View.Principal;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Login
{
    public class LoginViewModel : AViewModel
    {
        /// <summary>
        /// Labels for the password toggle button. TextoBotao picks one of them from OcultarSenha.
        /// </summary>
        public const string Open = "Mostrar senha";
        public const string Close = "Ocultar senha";

        #region :: Buscas

        public string Login { get; set; }

        public string Senha { get; set; }

        /// <summary>
        /// Mensagem de boas vindas a partir da hora.
        /// </summary>
        public string Mensagem
        {
            get
            {
                // Uses the device's local hour: 11 gives "bom dia!", 12 to 17 give "boa tarde!",
                // and 18 to 23 give "boa noite!".
                int hora = DateTime.Now.Hour;
                if (hora < 12) { return "bom dia!"; }
                if (hora < 18) { return "boa tarde!"; }
                return "boa noite!";
            }
        }

        /// <summary>
        /// Plain auto-property with no change notification, so EventoMostrarSenha raises it by hand
        /// after toggling.
        /// </summary>
        public bool OcultarSenha { get; set; }

        #endregion :: Buscas

        #region :: Comandos
        public ICommand ComandoLogar { get; set; }

        public ICommand ComandoExibirSenha { get; set; }

        public ICommand ComandoMostraConfiguracao { get; }        
        #endregion :: Comandos

        #region :: Outras Propriedades
        /// <summary>
        /// When the password is hidden (OcultarSenha true) the button offers Open ("Mostrar
        /// senha"); once it is shown, the button offers Close.
        /// </summary>
        public string TextoBotao
        {
            get
            {
                if (!OcultarSenha) return Close;

                return Open;
            }
        }
        #endregion :: Outras Propriedades



        public LoginViewModel() : base(typeof(LoginPage))
        {
            // Starts hidden, so the first button text is "Mostrar senha".
            this.OcultarSenha = true;
            ComandoLogar = new Command(EventoLogar);
            ComandoExibirSenha = new Command(EventoMostrarSenha);
            this.ComandoMostraConfiguracao = new Command(ExecuteMostrarConfiguracao);
            this.Login = ArquivosSistema.Instancia.ObterUltimoLoginInformado();
        }

        /// <summary>
        /// Runs as a Command handler, so it is async void and must catch everything itself; no
        /// exception can reach the caller.
        /// </summary>
        private async void EventoLogar()
        {
            try
            {
                AlterarStatusBotaoParaAguardando(true);
                // Stored before any check, so the typed login is kept even when the attempt fails.
                ArquivosSistema.Instancia.ArmazenarTextoLoginDigitado(this.Login);

                // Runs before the empty-field check, so a missing CNPJ wins: its exception is
                // caught below, shown, and the app moves to the configuration page.
                ValidarCnpjConfigurado();

                if (!string.IsNullOrWhiteSpace(this.Login) && !string.IsNullOrWhiteSpace(this.Senha))
                {                    
                    IList<IUsuario> usuarios = await FactoryClienteRest.Instancia.Login.ObterUsuarioPelosDadosDeAcesso(this.Login, this.Senha);
                    if (usuarios != null && usuarios.Count > 0)
                    {
                        // Throws the login error when every returned user carries one; the general
                        // catch shows that error's message.
                        this.ValidarUsuarios(usuarios);

                        // Flattens the companies of users that have any. For example, two users
                        // with 1 and 2 companies give 3, which goes to the selection page.
                        IList<IEmpresa> todasEmpresas = usuarios
                            .Where(x => x.Empresas != null && x.Empresas.Count > 0)
                            .SelectMany(x => x.Empresas)
                            .ToList();

                        if (todasEmpresas != null && todasEmpresas.Count > 0)
                        {
                            switch (todasEmpresas.Count)
                            {
                                case 1:
                                    // Cast to the concrete Empresa; ValidarLicenca can throw
                                    // LicencaInvalidaMetaException, which is caught below and
                                    // shown as an alert.
                                    Empresa emprepresaPadrao = (Empresa)todasEmpresas.FirstOrDefault();
                                    await App.ValidarLicenca(emprepresaPadrao);

                                    // With a single company overall, the first user having
                                    // companies is the one that owns it.
                                    IUsuario usuario = usuarios.FirstOrDefault(x => x.Empresas != null && x.Empresas.Count > 0);
                                    usuario.Empresa = emprepresaPadrao;
                                    usuario.Perfil = await FactoryClienteRest.Instancia.Login.ObterPerfilUsuarioLogado(usuario);
                                    // A user with no recorded last login gets today's date,
                                    // formatted like 2024-03-07.
                                    if (string.IsNullOrEmpty(usuario.DataUltimoLogin))
                                    {
                                        usuario.DataUltimoLogin = DateTime.Today.ToString("yyyy-MM-dd");
                                    }
                                    // Saved only after company, profile and date are set; then the
                                    // main page replaces the login screen.
                                    ArquivosSistema.Instancia.GerarUsuarioLogado(usuario);
                                    this.RedirecionarPaginaPrincipal();
                                    break;
                                default:
                                    // The selection view model is created by navigation, then
                                    // receives the list; the login completes there when a company
                                    // is tapped.
                                    SelecaoEmpresaPadraoViewModel selecaoEmpresaPadrao = (SelecaoEmpresaPadraoViewModel)await Navegar(typeof(SelecaoEmpresaPadraoViewModel), false);
                                    selecaoEmpresaPadrao.CarregarEmpresas(todasEmpresas);
                                    break;
                            }
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("Informação", "Não foram encontradas empresas para o Usuário informado!", "ENTENDI");
                        }
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Informação", "Login ou Senha Inválido.", "ENTENDI");
                    }
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Informação", "Os campos Login e Senha são Obrigatórios.", "ENTENDI");
                }
            }
            catch (LicencaInvalidaMetaException licencaEx)
            {
                await Application.Current.MainPage.DisplayAlert("Informação", licencaEx.Message, "ENTENDI");
            }
            catch (SemCnpjConfiguracaoMetaException scnfe)
            {
                await Application.Current.MainPage.DisplayAlert("Informação", scnfe.Message, "ENTENDI");
                this.RedirecionarPaginaConfiguracoes();
            }
            catch (NotImplementedException versaoMetaNETException)
            {
                await Application.Current.MainPage.DisplayAlert("Informação", "Ops!\n\nInfelizmente a versão do Orbis NET não é compativel com ORBIS SMART. Por favor, atualize o seu sistema Orbis NET.", "ENTENDI");
            }
            catch (Exception e)
            {
                string erroConexao = "Não conseguimos uma conexão com o servidor!\n\nPor favor, verifique sua conexão com a internet.";
                // Only a request that failed to reach the server or timed out is a connection
                // failure; any other error, such as the login error every user carried, shows its
                // own text.
                bool semConexao = e is HttpRequestException || e is TaskCanceledException;
                await Application.Current.MainPage.DisplayAlert("Informação", semConexao ? erroConexao : e.Message, "ENTENDI");
            }
            finally
            {
                // Always restores the button, whether the attempt ended in navigation, an alert or
                // an exception.
                AlterarStatusBotaoParaAguardando(false);
            }

        }

        /// <summary>
        /// Throws only when no user has a null ErroLogin. With two users, one failed and one valid,
        /// nothing is thrown. The caller passes a non-empty list, so the first user's error is
        /// never read from an empty list.
        /// </summary>
        private void ValidarUsuarios(IList<IUsuario> usuarios)
        {
            bool possuiError = !usuarios.Any(x => x.ErroLogin == null);

            if (possuiError)
            {
                throw usuarios.FirstOrDefault().ErroLogin;
            }
        }

        /// <summary>
        /// Raises both properties because neither setter notifies; the password field and the
        /// button text update together.
        /// </summary>
        private void EventoMostrarSenha()
        {
            this.OcultarSenha = !this.OcultarSenha;
            this.OnPropertyChanged(nameof(TextoBotao));
            this.OnPropertyChanged(nameof(OcultarSenha));
        }

        /// <summary>
        /// Navigation failures show the reason and go back to the previous screen.
        /// </summary>
        private async void ExecuteMostrarConfiguracao(object s)
        {
            try
            {
                Type type = typeof(ConfiguracaoViewModel);
                await this.Navegar(type);
            }
            catch (Exception ex)
            {
                var mensagem = $"Ocorreu um erro ao abrir a tela de configurações. Por favor, entre em contato com o Suporte da Orbis Sistemas.\nMotivo: {ex.Message}";
                await this.MostrarMensagemErroEVoltarTelaAnterior(mensagem);
            }
        }

        /// <summary>
        /// An empty CNPJ list stops the login with SemCnpjConfiguracaoMetaException.
        /// </summary>
        private void ValidarCnpjConfigurado()
        {
            int cnpjConfiguradoCount = ArquivosSistema.Instancia.PegarListaCNPJ.Count;
            if (cnpjConfiguradoCount == 0)
            {
                throw new SemCnpjConfiguracaoMetaException();
            }            
        }

        /// <summary>
        /// Replaces the whole MainPage instead of pushing a page, so the login screen leaves the
        /// navigation stack and Back cannot return to it.
        /// </summary>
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

        /// <summary>
        /// Same replacement, but rooted at the configuration page, used when no CNPJ is configured.
        /// </summary>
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
