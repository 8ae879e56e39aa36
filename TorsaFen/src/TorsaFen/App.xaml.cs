/*
 * Starts push notifications, picks the first screen from the stored user and runs a background
 * service while the app is in the foreground. The constructor sets up OneSignal, sends the device
 * ids to the server, then blocks until DefinirTelaPrincipal has chosen the configuration, login,
 * main or error page. Each received or opened notification is parsed from its "dados" entry into
 * InformacoesNotificacao. It is then stored through the repository matching its type in
 * ArquivosSistema.Instancia.Banco, and an opened one also pushes its page. That database instance
 * is created in DefinirTelaPrincipal, so notification storage relies on it having run.
 */
using Com.OneSignal;
using Com.OneSignal.Abstractions;
using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.Excecao;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Repositorio;
using TorsaFen.Meta.Cliente;
using TorsaFen.Meta.Util;
using TorsaFen.Meta.View;
using TorsaFen.Meta.View.Login;
using TorsaFen.Meta.View.Notificacoes;
using TorsaFen.Meta.View.Principal;
using TorsaFen.Meta.ViewModel;
using TorsaFen.Meta.ViewModel.Login;
using TorsaFen.Meta.ViewModel.Notificacoes;
using TorsaFen.Meta.Plataforma;
using TorsaFen.Meta.Utilitarios.Enum;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Matcha.BackgroundService;
using Newtonsoft.Json;
using TorsaFen.Meta.Modelo.Notificacoes;
using TorsaFen.Meta.Modelo.Login;

namespace TorsaFen
{
    public partial class App : Application
    {
        public static IInformacoesPlataforma InformacoesPlataforma { get; set; }

        public App()
        {
            InitializeComponent();

            // The iOS auto prompt and in-app URL opening are disabled, and notifications arriving
            // while the app is in focus are shown as ordinary notifications.
            OneSignal.Current.StartInit("ONESIGNAL_APP_ID")
                .Settings(new Dictionary<string, bool>() {
                    { IosSettings.kOSSettingsKeyAutoPrompt, false },
                    { IosSettings.kOSSettingsKeyInAppLaunchURL, false }
                })
                .InFocusDisplaying(OSInFocusDisplayOption.Notification)
                .HandleNotificationReceived(NotificacaoRecebida)
                .HandleNotificationOpened(NotificacaoAberta)
                .EndInit();

            OneSignal.Current.RegisterForPushNotifications();

            // The callback receives the OneSignal user id and push token and forwards both to the
            // server through the login client.
            OneSignal.Current.IdsAvailable(IdsAvailable);

            // Wait blocks the constructor until DefinirTelaPrincipal has assigned MainPage. That
            // method catches its own failures and turns them into a login or error page, so they
            // do not escape here.
            Task.Run(async () => await DefinirTelaPrincipal()).Wait();
        }

        private async void IdsAvailable(string userID, string pushToken)
        {
            await FactoryClienteRest.Instancia.Login.ArmazenarDispositivo(userID, pushToken);
        }

        /// <summary>
        /// Notificação recebida: lida e armazenada; sem "dados" nada é armazenado.
        /// </summary>
        private async void NotificacaoRecebida(OSNotification notificacao)
        {
            var informacoes = ObterInformacoesNotificacao(notificacao.payload);

            if (informacoes != null)
            {
                await ArmazenarInformacoesNotificacao(informacoes);
            }
        }

        /// <summary>
        /// Notificação aberta pelo usuário: armazenada (a gravação por IdNotificacao torna a
        /// repetição inofensiva) e a sua tela aberta.
        /// </summary>
        private async void NotificacaoAberta(OSNotificationOpenedResult resultado)
        {
            var informacoes = ObterInformacoesNotificacao(resultado.notification.payload);

            if (informacoes != null)
            {
                await ArmazenarInformacoesNotificacao(informacoes);
                await AbrirTelaNotificacao(informacoes);
            }
        }

        protected override void OnStart()
        {
            //Handle when your app starts
            BackgroundAggregatorService.Add(() => new BackgroundService(60));
            // The service is started here and in OnResume and stopped in OnSleep, so it only runs
            // while the app is in the foreground.
            BackgroundAggregatorService.StartBackgroundService();
        }

        protected override void OnSleep()
        {
            //Handle when your app sleeps
            BackgroundAggregatorService.StopBackgroundService();
        }

        protected override void OnResume()
        {
            //Handle when your app resumes
             BackgroundAggregatorService.StartBackgroundService();
        }

        public static async Task ValidarLicenca(Empresa empresa)
        {
            Licenca licenca = await FactoryClienteRest.Instancia.Login.ValidarLicenca(empresa.CNPJEmpresa);

            // A null licence counts as valid, and only an explicit LicenseIsValid of false throws.
            // The exception carries the server's message, and DefinirTelaPrincipal turns it into a
            // logout.
            if (licenca != null && licenca.LicenseIsValid == false)
            {
                throw new LicencaInvalidaMetaException(licenca.Message);
            }
        }

        /// <summary>
        /// Wraps the page in a NavigationPage with the app's bar colours and makes it the root,
        /// replacing the whole navigation stack. DefinirTelaPrincipal applies the same styling in
        /// its finally block.
        /// </summary>
        public static void CarregarNavigationPage(Page pagina)
        {
            var navigationPage = new NavigationPage(pagina);
            navigationPage.BarTextColor = Color.White;
            navigationPage.BarBackgroundColor = Color.FromHex("#008BD7");

            App.Current.MainPage = navigationPage;
        }

        public static async Task AbrirTelaNotificacao(InformacoesNotificacao notificacao)
        {
            // The user is checked before the page is built: the list view models read the user's
            // company as they are created.
            IUsuario usuario = ArquivosSistema.Instancia.ObterUsuarioLogado(true);

            // A None type, a type without a case below, or no logged-in user with a positive Id
            // opens nothing.
            if (notificacao.Tipo != ETipoNotificacaoMobile.None && usuario != null && usuario.Id > 0)
            {
                Page paginaAbrirDiretamente = null;

                switch (notificacao.Tipo)
                {
                    case ETipoNotificacaoMobile.Afericoes:
                        paginaAbrirDiretamente = new AfericaoPage();
                        paginaAbrirDiretamente.BindingContext = new AfericaoViewModel();
                        break;
                    case ETipoNotificacaoMobile.EstoqueMinimo:
                        paginaAbrirDiretamente = new EstoqueMinimoPage();
                        paginaAbrirDiretamente.BindingContext = new EstoqueMinimoViewModel();
                        break;
                    case ETipoNotificacaoMobile.ContasPagar:
                        paginaAbrirDiretamente = new ContasAPagarPage();
                        paginaAbrirDiretamente.BindingContext = new ContasAPagarViewModel();
                        break;
                    case ETipoNotificacaoMobile.TrocaPreco:
                        paginaAbrirDiretamente = new NotificacaoTrocaPrecoPage();
                        paginaAbrirDiretamente.BindingContext = new TrocaPrecoViewModel();
                        break;
                }

                // The list page is pushed first, so going back from the detail lands on
                // NotificacoesPage. PushAsync needs MainPage to be a NavigationPage, as set by
                // CarregarNavigationPage or DefinirTelaPrincipal.
                if (paginaAbrirDiretamente != null)
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new NotificacoesPage());
                    await Application.Current.MainPage.Navigation.PushAsync(paginaAbrirDiretamente);
                }
            }
        }

        public static async Task ArmazenarInformacoesNotificacao(InformacoesNotificacao notificacao)
        {
            try
            {
                // Afericoes and EstoqueMinimo carry one entity, while ContasPagar and TrocaPreco
                // carry a list saved item by item, and other types store nothing. Exceptions from
                // parsing or saving are caught below and not rethrown, so NotificacaoAberta still
                // opens the page after a failed save.
                if (notificacao.Tipo != ETipoNotificacaoMobile.None)
                {
                    switch (notificacao.Tipo)
                    {
                        case ETipoNotificacaoMobile.Afericoes:
                            await ArmazenarInformacoesAfericao(notificacao);
                            break;
                        case ETipoNotificacaoMobile.EstoqueMinimo:
                            await ArmazenarInformacoesEstoqueMinimo(notificacao);
                            break;
                        case ETipoNotificacaoMobile.ContasPagar:
                            await ArmazenarContasPagar(notificacao);
                            break;
                        case ETipoNotificacaoMobile.TrocaPreco:
                            await ArmazenarTrocaPreco(notificacao);
                            break;
                    }
                }
            }
            catch(Exception)
            {

            }
        }

        public static InformacoesNotificacao ObterInformacoesNotificacao(OSNotificationPayload payload)
        {
            // Each check guards the next one, so a null payload, missing additional data or a
            // missing "dados" key all return null. Otherwise the value's string form is parsed as
            // JSON.
            if (payload != null && payload.additionalData != null && payload.additionalData.ContainsKey("dados"))
            {
                return JsonConvert.DeserializeObject<InformacoesNotificacao>(payload.additionalData["dados"].ToString());
            }

            return null;
        }

        private async Task DefinirTelaPrincipal()
        {
            Page pagina = null;

            try
            {
                // The database must exist before the stored CNPJ and user are read, and
                // notification storage uses this same instance.
                ArquivosSistema.Instancia.Banco = new BancoDados();

                // With no parametrised CNPJ, ConfiguracaoPage opens. With no stored user, an Id of
                // zero or less, or no Empresa, LoginPage opens. Otherwise the login age and the
                // licence are checked, the profile is fetched again, and the user is saved back
                // before MainPage opens.
                if (ArquivosSistema.Instancia.ExisteCnpjGlobalParametrizado())
                {
                    IUsuario usuario = ArquivosSistema.Instancia.ObterUsuarioLogado(true);

                    if (usuario != null && usuario.Id > 0)
                    {
                        if (usuario.Empresa != null)
                        {
                            ValidarDataLogin(usuario);

                            await ValidarLicenca(usuario.Empresa);
                            
                            usuario.Perfil = await FactoryClienteRest.Instancia.Login.ObterPerfilUsuarioLogado(usuario);
                            
                            // Saving the user back persists the refreshed Perfil.
                            ArquivosSistema.Instancia.GerarUsuarioLogado(usuario);

                            pagina = new MainPage();
                        }
                        else
                        {
                            pagina = new LoginPage();
                        }
                    }
                    else
                    {
                        pagina = new LoginPage();
                    }
                }
                else
                {
                    pagina = new ConfiguracaoPage();
                }
            }
            catch (OperationCanceledException)
            {
                // An expired login from ValidarDataLogin, or an invalid licence, clears the stored
                // user, so the next start also lands on LoginPage.
                ArquivosSistema.Instancia.GerarUsuarioLogado(null);
                pagina = new LoginPage();
            }
            catch (LicencaInvalidaMetaException)
            {
                ArquivosSistema.Instancia.GerarUsuarioLogado(null);
                pagina = new LoginPage();
            }
            catch (Exception ex)
            {
                // Any other failure, such as an unparsable DataUltimoLogin, shows an error page
                // whose return target is LoginViewModel.
                pagina = CarregarPaginaErro(ex);
            }
            finally
            {
                // Runs after success or after any caught failure, making whichever page was chosen
                // the styled navigation root.
                var navigationPage = new NavigationPage(pagina);
                navigationPage.BarTextColor = Color.White;
                navigationPage.BarBackgroundColor = Color.FromHex("#008BD7");

                this.MainPage = navigationPage;
            }
        }

        private void ValidarDataLogin(IUsuario usuario)
        {
            // A missing or blank date is treated the same as an expired login.
            if (string.IsNullOrWhiteSpace(usuario.DataUltimoLogin))
            {
                throw new OperationCanceledException("Data de login expirada!");
            }

            // Convert.ToDateTime parses with the current culture. An unparsable value throws
            // FormatException, which DefinirTelaPrincipal shows as an error page rather than the
            // login page.
            DateTime dataUltimoLogin = Convert.ToDateTime(usuario.DataUltimoLogin);

            // DateTime.Today has no time part. A last login at midnight 30 days ago gives 30 and
            // passes, and one at midnight 31 days ago gives 31 and expires. A login that also has
            // a time of day counts as fractionally fewer days.
            if ((DateTime.Today - dataUltimoLogin).TotalDays > 30)
            {
                throw new OperationCanceledException("Data de login expirada!");
            }
        }

        private static Page CarregarPaginaErro(Exception ex)
        {
            var paginaDetalhe = new MensagemErroPage();

            // The message prefixes ex.Message, and ViewRetornoErro makes the error page return to
            // the login view model.
            var viewModelMensagem = new MensagemErroViewModel(new DadosExcecao { Mensagem = "OCORREU UM ERRO AO CARREGAR AS INFORMAÇÕES DO USUÁRIO.\n\nMOTIVO: " + ex.Message })
            {
                ViewRetornoErro = typeof(LoginViewModel)
            };

            paginaDetalhe.BindingContext = viewModelMensagem;

            return paginaDetalhe;
        }

        private static async Task ArmazenarInformacoesAfericao(InformacoesNotificacao notificacao)
        {
            // Entidade's string form must be a single JSON object here.
            var afericao = JsonConvert.DeserializeObject<AfericaoDetalhe>(notificacao.Entidade.ToString());
            await ArquivosSistema.Instancia.Banco.RepositorioAfericao.SalvaNotificacao(afericao);
        }

        private static async Task ArmazenarInformacoesEstoqueMinimo(InformacoesNotificacao notificacao)
        {
            var estoqueMinimo = JsonConvert.DeserializeObject<EstoqueMinimoDetalhe>(notificacao.Entidade.ToString());
            await ArquivosSistema.Instancia.Banco.RepositorioEstoqueMinimo.SalvaNotificacao(estoqueMinimo);
        }

        private static async Task ArmazenarContasPagar(InformacoesNotificacao notificacao)
        {
            // Entidade must hold a JSON array here. Items are saved one at a time, so a failure
            // part-way leaves the earlier items stored.
            var contasPagar = JsonConvert.DeserializeObject<IList<ContasPagarDetalhe>>(notificacao.Entidade.ToString());

            foreach (var conta in contasPagar)
            {
                await ArquivosSistema.Instancia.Banco.RepositorioContasPagar.SalvaNotificacao(conta);
            }
        }

        private static async Task ArmazenarTrocaPreco(InformacoesNotificacao notificacao)
        {
            // Like contas a pagar, this expects a JSON array and saves each price change
            // separately.
            var trocaPreco = JsonConvert.DeserializeObject<IList<TrocaPrecoDetalhe>>(notificacao.Entidade.ToString());

            foreach (var preco in trocaPreco)
            {
                await ArquivosSistema.Instancia.Banco.RepositorioTrocaPreco.SalvaNotificacao(preco);
            }
        }
        
    }
}
