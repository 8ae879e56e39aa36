/*
 * Drives the home screen's dashboard. On construction it reads the logged-in user, builds six
 * dashboard components for that user and starts loading today's figures. The Hoje and Semana
 * commands pick a date range, mark the chosen button and clear HabilitaBusca so further searches
 * are refused. They then call CarregarDashBoard, which clears every component, starts all six
 * loads without awaiting them, and polls their busy flags once a second before setting
 * HabilitaBusca back to true. The Período command opens a popup, and CarregarFiltroPeriodo takes a
 * chosen start and end date. AtualizarMensagem swaps the notification icon, and the message screen
 * also calls it after a deletion.
 */
using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Modelo.Enumeradores;
using TorsaFen.Meta.Modelo.Mensagem;
using TorsaFen.Meta.Utilitarios.Extensions;
using TorsaFen.Meta.View.Principal;
using TorsaFen.Meta.View.Principal.Filtro;
using TorsaFen.Meta.ViewModel.Principal.ComponentesDashBoard;
using TorsaFen.Meta.ViewModel.Principal.Mensagem;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Principal
{
    public class HomeViewModel : AViewModel, INotifyPropertyChanged
    {
        #region Propriedades

        public int TamanhoFonte { get; set; }
        public bool DashboadHabilitado { get; set; }
        /// <summary>
        /// Derived from DashboadHabilitado; neither property raises a change notification, so
        /// bindings see the value set at the end of InicializaDados.
        /// </summary>
        public bool NotDashboadHabilitado => !DashboadHabilitado;
        public int AlturaCabecalho
        {
            get
            {
                // The header is 110 units tall when the dashboard is enabled and 80 when it is
                // not, so it changes together with DashboadHabilitado.
                return DashboadHabilitado ? 110 : 80;
            }

        }
        public Command ComandoMostrarMenu { get; set; }
        public FaturamentoComponenteDashBoard ComponenteFaturamento
        {
            get;
            set;
        }
        public DespesaReceitaComponenteDashBoard ComponenteDespesaReceita
        {
            get;
            set;
        }
        public VendaMercadoriaComponenteDashBoard ComponenteVendaCombustivel
        {
            get;
            set;
        }
        public VendaFinalizadoraComponenteDashBoard ComponenteVendaFinalizadora
        {
            get;
            set;
        }
        public ContasPagarReceberComponenteDashBoard ComponenteContasPagarReceber
        {
            get;
            set;
        }
        public EstoqueCombustivelComponenteDashBoard ComponenteEstoqueCombustivel
        {
            get;
            set;
        }
        public ImageSource ImagemNotificacao { get; set; }
        public ImageSource Foto { get; set; }
        public int Rotacao { get; set; }
        public bool HabilitaBusca { get; set; }
        /// <summary>
        /// Created on the first Período request and reused afterwards, so the same popup instance
        /// is pushed each time.
        /// </summary>
        private FiltroPeriodoModalPage FiltroPage { get; set; }
        public IUsuario Usuario { get; set; }
        public string CorBotaoHoje { get; set; }
        public string CorBotaoSemana { get; set; }
        public string CorBotaoPeriodo { get; set; }
        public Command ComandoSelecionarHoje { get; set; }
        public Command ComandoSelecionarSemana { get; set; }
        public Command ComandoSelecionarPeriodo { get; set; }
        public IEnumerable<MensagemUsuario> MensagensUsuario { get; set; }

        public string NomeEmpresa
        {
            get
            {
                // With no logged-in user a fixed literal is shown instead of a company
                // description, so the getter does not dereference a null Usuario.
                if (Usuario == null)
                {
                    return "TALLEVEX";
                }

                return Usuario.Empresa.DescricaoEmpresa;
            }
        }

        public string NomeUsuario
        {
            get
            {
                if (Usuario == null)
                {
                    return "SEM USUÁRIO";
                }

                // For example, a Login of "admin" gives "Bem vindo, admin".
                return $"Bem vindo, {Usuario.Login}";
            }
        }

        #endregion


        #region Construtor

        public HomeViewModel() : base(typeof(HomePage))
        {
            // HabilitaBusca must be true before InicializaDados runs, because the first
            // EventoSelecionarFiltroHoje call only loads when it is true.
            TamanhoFonte = 11;
            HabilitaBusca = true;
            MensagensUsuario = new List<MensagemUsuario>();
            // Usuario is read before InicializaComponentes because every component is constructed
            // with it, and InicializaDados reads Rotacao and Foto from it.
            Usuario = ArquivosSistema.Instancia.ObterUsuarioLogado();
            InicializaComponentes();
            ComandoSelecionarHoje = new Command(EventoSelecionarFiltroHoje);
            ComandoSelecionarSemana = new Command(EventoSelecionarFiltroSemana);
            ComandoSelecionarPeriodo = new Command(EventoSelecionarFiltroPeriodo);
            ComandoMostrarMenu = new Command(EventoMostrarMensagens);
            InicializaDados();
        }

        #endregion

        /// <summary>
        /// Stores the list as given and picks the icon. One or more messages selects the pending
        /// icon, and a null or empty list selects the plain one. Only ImagemNotificacao is
        /// notified, since MensagensUsuario is read only when the message command runs.
        /// </summary>
        public void AtualizarMensagem(IEnumerable<MensagemUsuario> mensagens)
        {
            MensagensUsuario = mensagens;

            if (mensagens.IsNotNull() && mensagens.Count() > 0)
            {
                ImagemNotificacao = ImageSource.FromFile("notificacao_pendente.png");
            }
            else
            {
                ImagemNotificacao = ImageSource.FromFile("notificacao.png");
            }

            OnPropertyChanged("ImagemNotificacao");
        }

        /// <summary>
        /// A null start date does nothing. A null end date becomes today, so a start ten days back
        /// with no end loads those ten days through today. The HabilitaBusca check happens earlier,
        /// in EventoSelecionarFiltroPeriodo, before the popup is opened.
        /// </summary>
        public async Task CarregarFiltroPeriodo(DateTime? dataInicio, DateTime? dataTermino)
        {
            if (dataInicio != null)
            {
                HabilitaBusca = false;
                OnPropertyChanged("HabilitaBusca");
                dataTermino = dataTermino ?? DateTime.Today;
                CorBotaoHoje = "Gray";
                CorBotaoSemana = "Gray";
                CorBotaoPeriodo = "#008BD7";
                OnPropertyChanged("CorBotaoHoje");
                OnPropertyChanged("CorBotaoSemana");
                OnPropertyChanged("CorBotaoPeriodo");
                await CarregarDashBoard(dataInicio.Value, dataTermino.Value);
            }
        }

        #region Metodos de Inicialização

        private void InicializaDados()
        {
            // The setters do not raise notifications here; this runs inside the constructor.
            Rotacao = Usuario.Rotacao;
            // The stream factory builds a new MemoryStream over the same bytes on every call, so
            // the image can be read more than once; a null photo selects the bundled file instead.
            Foto = (Usuario.Foto == null) ? ImageSource.FromFile("sem_foto.jpg") : ImageSource.FromStream(() => { return new MemoryStream(Usuario.Foto); });
            ImagemNotificacao = ImageSource.FromFile("notificacao.png");
            // This is async void, so the constructor continues once the load reaches its first
            // await, and DashboadHabilitado is set while the first load is still running.
            EventoSelecionarFiltroHoje();
            DashboadHabilitado = ValidarDashboard();
        }

        private void InicializaComponentes()
        {
            ComponenteVendaCombustivel = new VendaMercadoriaComponenteDashBoard(this.Usuario);
            ComponenteContasPagarReceber = new ContasPagarReceberComponenteDashBoard(this.Usuario);
            ComponenteVendaFinalizadora = new VendaFinalizadoraComponenteDashBoard(this.Usuario);
            ComponenteEstoqueCombustivel = new EstoqueCombustivelComponenteDashBoard(this.Usuario);
            ComponenteDespesaReceita = new DespesaReceitaComponenteDashBoard(this.Usuario);
            ComponenteFaturamento = new FaturamentoComponenteDashBoard(this.Usuario);
        }

        /// <summary>
        /// Returns true when VersaoGlobal is null or empty, or when the profile list is null or
        /// empty. Otherwise it is true only if some profile entry has the Dashboard action. For
        /// example, two entries with other actions give false and an 80-unit header.
        /// </summary>
        private bool ValidarDashboard()
        {
            if (string.IsNullOrEmpty(Usuario.VersaoGlobal))
            {
                return true;
            }

            if (Usuario.Perfil.IsNull() || Usuario.Perfil.Count == 0)
            {
                return true;
            }

            return Usuario.Perfil.Any(x => x.Acao == EAcaoTalleVex.Dashboard);
        }

        #endregion

        #region Metodos de Controle de Eventos

        /// <summary>
        /// Every component is cleared before a new range is requested, so figures from the previous
        /// range are not shown beside the new ones.
        /// </summary>
        private void LimparConsultasAnteriores()
        {
            ComponenteFaturamento.LimparDados();
            ComponenteVendaCombustivel.LimparDados();
            ComponenteContasPagarReceber.LimparDados();
            ComponenteVendaFinalizadora.LimparDados();
            ComponenteEstoqueCombustivel.LimparDados();
            ComponenteDespesaReceita.LimparDados();
        }
        #endregion

        #region Metodos Públicos

        /// <summary>
        /// Replaces the photo and rotation and notifies both, so the header picture changes without
        /// rebuilding the page.
        /// </summary>
        public void CarregarFotoPerfil(ImageSource foto, int rotacao)
        {
            Foto = foto;
            Rotacao = rotacao;
            OnPropertyChanged("Foto");
            OnPropertyChanged("Rotacao");
        }

        #endregion

        #region Metodos Assincronos

        private async Task CarregarDashBoard(DateTime dataInicio, DateTime dataTermino)
        {
            try
            {
                // Dropping the time part makes a start of 14:30 become midnight of the same day.
                // The Hoje and Semana ranges are already at midnight, so only dates passed to
                // CarregarFiltroPeriodo can change here.
                var inicio = new DateTime(dataInicio.Year, dataInicio.Month, dataInicio.Day);
                var final = new DateTime(dataTermino.Year, dataTermino.Month, dataTermino.Day);
                #region Dashboard

                LimparConsultasAnteriores();

                // Each of these wrappers is async void, so every call returns at its first await,
                // and the six loads run concurrently rather than one after another.
                CarregarEstoqueCombustivel(inicio, final);
                CarregarFaturamento(inicio, final);
                CarregarVendaPorFinalizadora(inicio, final);
                CarregarDadosGraficoDespesaReceita(inicio, final);
                CarregarDadosGraficoContasPagarReceber(inicio, final);
                CarregarDadosVendaMercadoria(inicio, final);

                #endregion Dashboard
            }
            finally
            {
                // Waits until all six busy flags are false, checking once per second.
                // HabilitaBusca therefore stays false for the whole load, and awaiting
                // CarregarDashBoard waits for every component to finish.
                while (ComponenteFaturamento.IsBusyFaturamento ||
                       ComponenteEstoqueCombustivel.IsBusyCombustivel ||
                       ComponenteContasPagarReceber.IsBusyContasPagarReceber ||
                       ComponenteVendaCombustivel.IsBusyVendas ||
                       ComponenteDespesaReceita.IsBusyDespesaReceita ||
                       ComponenteVendaFinalizadora.IsBusyVendaFinalizadora)
                {
                    await Task.Delay(1000);
                }
                HabilitaBusca = true;
                OnPropertyChanged("HabilitaBusca");
                // TamanhoFonte is re-notified together with HabilitaBusca, so bindings on it are
                // refreshed after every load.
                OnPropertyChanged("TamanhoFonte");
            }
        }

        private async void CarregarEstoqueCombustivel(DateTime dataInicio, DateTime dataTermino)
        {
            // Each wrapper passes this view model and the normalized range to one component.
            await ComponenteEstoqueCombustivel.CarregarDashBoardComponente(this, dataInicio, dataTermino);
        }

        private async void CarregarFaturamento(DateTime dataInicio, DateTime dataTermino)
        {
            await ComponenteFaturamento.CarregarDashBoardComponente(this, dataInicio, dataTermino);
        }

        private async void CarregarVendaPorFinalizadora(DateTime dataInicio, DateTime dataTermino)
        {
            await ComponenteVendaFinalizadora.CarregarDashBoardComponente(this, dataInicio, dataTermino);
        }

        private async void CarregarDadosVendaMercadoria(DateTime dataInicio, DateTime dataTermino)
        {
            await ComponenteVendaCombustivel.CarregarDashBoardComponente(this, dataInicio, dataTermino);
        }

        private async void CarregarDadosGraficoDespesaReceita(DateTime dataInicio, DateTime dataTermino)
        {
            await ComponenteDespesaReceita.CarregarDashBoardComponente(this, dataInicio, dataTermino);
        }

        private async void CarregarDadosGraficoContasPagarReceber(DateTime dataInicio, DateTime dataTermino)
        {
            await ComponenteContasPagarReceber.CarregarDashBoardComponente(this, dataInicio, dataTermino);
        }

        #endregion

        #region Metodos de Eventos

        #region Povoar Data Periodo

        /// <summary>
        /// Loads today only (start and end both today) while no search is running; during a search
        /// it only shows a wait notice. Failures surface as an alert with the exception message.
        /// </summary>
        private async void EventoSelecionarFiltroHoje()
        {
            try
            {
                if (HabilitaBusca)
                {
                    HabilitaBusca = false;
                    OnPropertyChanged("HabilitaBusca");
                    CorBotaoSemana = "Gray";
                    CorBotaoHoje = "#008BD7";
                    CorBotaoPeriodo = "Gray";
                    OnPropertyChanged("CorBotaoHoje");
                    OnPropertyChanged("CorBotaoSemana");
                    OnPropertyChanged("CorBotaoPeriodo");
                    // Button colours are set before awaiting, so the selection shows while the
                    // data is still loading.
                    await CarregarDashBoard(DateTime.Today, DateTime.Today);
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Informação de consulta", "O tallevex esta processando a consulta, aguarde o término antes de iniciar uma nova consulta.", "ENTENDI");
                }
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Erro na Consulta", ex.Message, "ENTENDI");
            }
        }

        private async void EventoSelecionarFiltroSemana()
        {
            try
            {
                if (HabilitaBusca)
                {
                    HabilitaBusca = false;
                    OnPropertyChanged("HabilitaBusca");
                    CorBotaoHoje = "Gray";
                    CorBotaoPeriodo = "Gray";
                    CorBotaoSemana = "#008BD7";
                    OnPropertyChanged("CorBotaoHoje");
                    OnPropertyChanged("CorBotaoSemana");
                    OnPropertyChanged("CorBotaoPeriodo");
                    // The range starts seven days before today, so if today is the 10th it covers
                    // the 3rd through the 10th, which is eight calendar days.
                    await CarregarDashBoard(DateTime.Today.AddDays(-7), DateTime.Today);
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Informação de consulta", "O tallevex esta processando a consulta, aguarde o término antes de iniciar uma nova consulta.", "ENTENDI");
                }
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Erro na Consulta", ex.Message, "ENTENDI");
            }
        }

        /// <summary>
        /// Unlike the other two filters, this does not change HabilitaBusca or the button colours;
        /// that happens in CarregarFiltroPeriodo once dates are supplied.
        /// </summary>
        private async void EventoSelecionarFiltroPeriodo()
        {
            try
            {
                if (HabilitaBusca)
                {
                    FiltroPage = FiltroPage ?? new FiltroPeriodoModalPage(this);
                    await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(FiltroPage, true);
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Informação de consulta", "O tallevex esta processando a consulta, aguarde o término antes de iniciar uma nova consulta.", "ENTENDI");
                }
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Erro na Consulta", ex.Message, "ENTENDI");
            }
        }


        #endregion

        #region Componentes da Tela

        /// <summary>
        /// Opens the pending message list. With no messages it only shows a notice.
        /// </summary>
        private async void EventoMostrarMensagens()
        {
            if (MensagensUsuario.IsNotNull() && MensagensUsuario.Count() > 0)
            {
                // Passes this view model first and the list second; MensagensUsuarioViewModel
                // reads its constructor parameters in that order.
                await Navegar(typeof(MensagensUsuarioViewModel), this, MensagensUsuario);
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Informação", "Não existem mensagens pendentes visualização!", "ENTENDI");
            }
        }

        #endregion
        #endregion

    }
}
