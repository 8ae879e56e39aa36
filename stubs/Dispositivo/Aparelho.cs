// Stand-in for the phone: Forms init, the renderers' part (pages made live, Appearing/Disappearing),
// the system dialogs, the browser, the mail app and the photo gallery.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Plugin.FilePicker;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace TorsaFen.Dispositivo
{
    public sealed class Alerta
    {
        public string Titulo { get; set; }
        public string Mensagem { get; set; }
        public IList<string> Botoes { get; set; }
        public string Resposta { get; set; }

        public override string ToString() => $"[Alerta] {Titulo}: {Mensagem} [{string.Join("] [", Botoes)}] -> {Resposta}";
    }

    public sealed class Email
    {
        public string Para { get; set; }
        public string Copia { get; set; }
        public string Assunto { get; set; }
        public string Corpo { get; set; }
    }

    public static partial class Aparelho
    {
        private static readonly object trava = new object();
        private static readonly object assinante = new object();
        private static readonly Queue<bool> respostas = new Queue<bool>();
        private static readonly Queue<string> escolhas = new Queue<string>();
        private static readonly ConditionalWeakTable<object, object> observados = new ConditionalWeakTable<object, object>();
        private static List<Page> visiveis = new List<Page>();
        private static Page topoAnterior;
        private static int inicioAlertas;
        private static string ultimaTela;
        private static bool sincronizacaoPendente;
        private static bool formsIniciado;

        public static LinhaPrincipal Linha { get; private set; }

        /// <summary>The app's own folder: LocalApplicationData points here.</summary>
        public static string Pasta { get; private set; }

        /// <summary>Where the device prints; null prints nothing.</summary>
        public static TextWriter Saida { get; set; } = Console.Out;

        public static List<Alerta> Alertas { get; } = new List<Alerta>();

        /// <summary>Addresses opened in the browser (Device.OpenUri).</summary>
        public static List<string> Enderecos { get; } = new List<string>();

        public static List<Email> Emails { get; } = new List<Email>();

        /// <summary>Exceptions that reached the main thread (an async void that threw).</summary>
        public static List<Exception> Erros { get; } = new List<Exception>();

        /// <summary>The image the user picks in the gallery; null is a cancel.</summary>
        public static string ImagemGaleria { get; set; }

        /// <summary>
        /// Turns the phone on with a fresh app folder (created; LocalApplicationData points to it)
        /// and empty records. Call it off the main thread, before anything else.
        /// </summary>
        public static void Iniciar(string pastaAplicativo)
        {
            Pasta = Path.GetFullPath(pastaAplicativo);
            Directory.CreateDirectory(Pasta);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Pasta);

            lock (trava)
            {
                Alertas.Clear();
                Enderecos.Clear();
                Emails.Clear();
                Erros.Clear();
                respostas.Clear();
                escolhas.Clear();
                ImagemGaleria = null;
                CrossFilePicker.ArquivoEscolhido = null;
                Xamarin.Essentials.Clipboard.SetTextAsync(null);
            }

            if (Linha == null)
            {
                // The phone's language: Brazilian Portuguese (dates and money as the app expects).
                var idioma = new CultureInfo("pt-BR");
                CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = idioma;
                CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = idioma;

                Linha = new LinhaPrincipal();
                Linha.Excecao += ex =>
                {
                    lock (trava) Erros.Add(ex);
                    Escrever("!! Erro: " + ex);
                };

                MessagingCenter.Subscribe<Page, AlertArguments>(assinante, "Xamarin.SendAlert", ResponderAlerta);
                MessagingCenter.Subscribe<Page, ActionSheetArguments>(assinante, "Xamarin.ShowActionSheet", ResponderEscolha);
                PopupNavigation.Instance.Pushed += (s, e) => Sincronizar();
                PopupNavigation.Instance.Popped += (s, e) => Sincronizar();
            }

            Linha.Executar(() =>
            {
                PopupNavigation.Instance.PopAllAsync(false);
                visiveis = new List<Page>();
                topoAnterior = null;
                inicioAlertas = 0;
                ultimaTela = null;
                return 0;
            });
        }

        /// <summary>Forms.Init: the platform services, the screen and the system styles of this phone.</summary>
        public static void IniciarForms()
        {
            if (formsIniciado)
                return;
            formsIniciado = true;
            Device.PlatformServices = new ServicosPlataforma(Linha);
            Device.Info = new InformacoesAparelho();
            Device.SetIdiom(TargetIdiom.Phone);
            Device.SetFlags(new List<string>());
            DependencyService.Register<ISystemResourcesProvider, RecursosSistema>();
        }

        /// <summary>
        /// LoadApplication: the app becomes the running one, its MainPage is shown, then OnStart.
        /// Call it on the main thread, as an activity does.
        /// </summary>
        public static void CarregarAplicacao(Application app)
        {
            Application.Current = app;
            app.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                    Sincronizar();
            };
            app.ModalPushed += (s, e) => Sincronizar();
            app.ModalPopped += (s, e) => Sincronizar();
            Sincronizar();
            Linha.Enfileirar(app.SendStart);
        }

        public static Task Executar(Func<Task> acao) => Linha.Executar(acao);

        public static T Executar<T>(Func<T> funcao) => Linha.Executar(funcao);

        public static void Executar(Action acao) => Linha.Executar(() => { acao(); return 0; });

        /// <summary>Waits until the main thread has nothing left to do (see LinhaPrincipal).</summary>
        public static bool AguardarOcioso(int limiteMs = 20000) => Linha.AguardarOcioso(limiteMs: limiteMs);

        /// <summary>The answer to the next alert (true: accept button).</summary>
        public static void ProximaResposta(bool aceitar)
        {
            lock (trava) respostas.Enqueue(aceitar);
        }

        /// <summary>The button chosen in the next action sheet.</summary>
        public static void ProximaEscolha(string botao)
        {
            lock (trava) escolhas.Enqueue(botao);
        }

        public static void EnviarEmail(string para, string copia, string assunto, string corpo)
        {
            lock (trava) Emails.Add(new Email { Para = para, Copia = copia, Assunto = assunto, Corpo = corpo });
            Escrever($"== E-mail para {para} (cópia: {copia}): {assunto}\n{corpo}");
        }

        /// <summary>The gallery: the chosen image's stream, or null when the user cancels.</summary>
        public static Stream AbrirGaleria()
        {
            Escrever("== Galeria: " + (ImagemGaleria ?? "(cancelada)"));
            return ImagemGaleria == null ? null : File.OpenRead(ImagemGaleria);
        }

        internal static void AbrirEndereco(Uri uri)
        {
            lock (trava) Enderecos.Add(uri.ToString());
            Escrever("== Navegador: " + uri);
        }

        public static void Escrever(string texto)
        {
            var saida = Saida;
            if (saida == null)
                return;
            lock (saida)
            {
                saida.WriteLine(texto);
                saida.Flush();
            }
        }

        /// <summary>The text of what is on screen now.</summary>
        public static string Tela() => Linha.Executar(() => VisaoTela.Montar(PaginaTopo(), inicioAlertas).Texto);

        /// <summary>Prints the screen if it changed since it was last printed.</summary>
        public static void ImprimirSeMudou() => Linha.Executar(() =>
        {
            var texto = VisaoTela.Montar(PaginaTopo(), inicioAlertas).Texto;
            if (texto != ultimaTela)
            {
                ultimaTela = texto;
                Escrever(texto);
            }

            return 0;
        });

        private static void ResponderAlerta(Page pagina, AlertArguments args)
        {
            bool resposta;
            lock (trava) resposta = respostas.Count > 0 ? respostas.Dequeue() : args.Accept != null;
            var alerta = new Alerta
            {
                Titulo = args.Title,
                Mensagem = args.Message,
                Botoes = new[] { args.Accept, args.Cancel }.Where(b => b != null).ToList(),
                Resposta = resposta ? args.Accept ?? args.Cancel : args.Cancel,
            };
            Registrar(alerta);
            Linha.Enfileirar(() => args.SetResult(resposta));
        }

        private static void ResponderEscolha(Page pagina, ActionSheetArguments args)
        {
            string escolha;
            lock (trava) escolha = escolhas.Count > 0 ? escolhas.Dequeue() : args.Buttons?.FirstOrDefault() ?? args.Destruction ?? args.Cancel;
            var botoes = new[] { args.Destruction }.Concat(args.Buttons ?? Enumerable.Empty<string>()).Append(args.Cancel).Where(b => b != null);
            Registrar(new Alerta { Titulo = args.Title, Mensagem = "", Botoes = botoes.ToList(), Resposta = escolha });
            Linha.Enfileirar(() => args.SetResult(escolha));
        }

        internal static List<Alerta> AlertasDesde(int inicio)
        {
            lock (trava) return Alertas.Skip(inicio).ToList();
        }

        private static void Registrar(Alerta alerta)
        {
            lock (trava) Alertas.Add(alerta);
            Sincronizar();
        }

        /// <summary>Asks the main thread to bring the screen up to date (once, however often asked).</summary>
        private static void Sincronizar()
        {
            lock (trava)
            {
                if (sincronizacaoPendente)
                    return;
                sincronizacaoPendente = true;
            }

            Linha.Enfileirar(SincronizarAgora);
        }

        /// <summary>
        /// What the renderers do: every page now visible is made live (IsPlatformEnabled) and gets
        /// Appearing; pages no longer visible get Disappearing. Then the screen is printed if it
        /// changed.
        /// </summary>
        private static void SincronizarAgora()
        {
            lock (trava) sincronizacaoPendente = false;

            var novas = new List<Page>();
            var app = Application.Current;
            if (app?.MainPage != null)
            {
                var modais = app.MainPage.Navigation.ModalStack;
                Coletar(modais.Count > 0 ? modais[modais.Count - 1] : app.MainPage, novas);
            }

            foreach (var popup in PopupNavigation.Instance.PopupStack)
                Coletar(popup, novas);

            foreach (var pagina in visiveis.Where(p => !novas.Contains(p)).Reverse())
                pagina.SendDisappearing();

            foreach (var pagina in novas)
            {
                pagina.IsPlatformEnabled = true;
                Observar(pagina);
            }

            var anteriores = visiveis;
            visiveis = novas;
            foreach (var pagina in novas.Where(p => !anteriores.Contains(p)))
                pagina.SendAppearing();

            var topo = PaginaTopo();
            if (topo != topoAnterior)
            {
                topoAnterior = topo;
                lock (trava) inicioAlertas = Alertas.Count;
            }

            ImprimirSeMudou();
        }

        private static void Coletar(Page pagina, List<Page> lista)
        {
            if (pagina == null)
                return;
            lista.Add(pagina);
            if (pagina is FlyoutPage flyout)
            {
                Coletar(flyout.Flyout, lista);
                Coletar(flyout.Detail, lista);
            }
            else if (pagina is IPageContainer<Page> container)
            {
                Coletar(container.CurrentPage, lista);
            }
        }

        private static void Observar(Page pagina)
        {
            if (observados.TryGetValue(pagina, out _))
                return;
            observados.Add(pagina, null);
            if (pagina is FlyoutPage || pagina is IPageContainer<Page>)
            {
                pagina.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == "CurrentPage" || e.PropertyName == "Detail" || e.PropertyName == "Flyout" || e.PropertyName == "IsPresented")
                        Sincronizar();
                };
            }
        }

        /// <summary>The page the user sees: through modals, the menu or detail, navigation stacks.</summary>
        private static Page PaginaTopo()
        {
            var app = Application.Current;
            if (app?.MainPage == null)
                return null;
            var modais = app.MainPage.Navigation.ModalStack;
            var pagina = modais.Count > 0 ? modais[modais.Count - 1] : app.MainPage;
            while (true)
            {
                if (pagina is FlyoutPage flyout)
                    pagina = flyout.IsPresented ? flyout.Flyout : flyout.Detail;
                else if (pagina is IPageContainer<Page> container && container.CurrentPage != null)
                    pagina = container.CurrentPage;
                else
                    return pagina;
            }
        }
    }
}
