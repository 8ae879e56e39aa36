/*
 * Two Xamarin.Forms view models drive a shift-reconciliation report. The filter model holds a
 * company, a date range and a list of shifts, and loads those shifts through the REST client
 * factory. Its report command sends the ids of the checked shifts to the server, navigates to the
 * result model and hands it the returned records. The result model groups those records and
 * exposes currency-formatted totals. All properties are plain auto-properties, so every change is
 * announced with an explicit OnPropertyChanged call, and each Not property is raised together with
 * the flag it negates.
 */
using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.Cliente;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Modelo.Relatorios.Turno;
using TorsaFen.Meta.Utilitarios.Extensions;
using TorsaFen.Meta.View.Relatorios.Turno;
using TorsaFen.Meta.ViewModel.Filtro;
using TorsaFen.Meta.ViewModel.Relatorios.Turno;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Relatorios
{
    /// <summary>
    /// Filter screen state; the company must have a positive IdEmpresa before shifts or the report
    /// can be requested.
    /// </summary>
    public class ConferenciaTurnoFiltroViewModel : AViewModel
    {
        #region Propriedades

        public Boolean IsBusySelectAll { set; get; }
        /// <summary>
        /// Computed from IsBusySelectAll with no setter, so bindings only refresh it when its name
        /// is raised alongside IsBusySelectAll.
        /// </summary>
        public Boolean IsNotBusySelectAll { get { return !IsBusySelectAll; } }
        public IEmpresa Empresa { set; get; }
        public Boolean IsBusyRelatorio { set; get; }
        public Boolean IsNotBusyRelatorio { get { return !IsBusyRelatorio; } }
        public DateTime DataInicio { set; get; }
        public DateTime DataTermino { set; get; }
        public ICommand ComandoBuscarTurnos { get; set; }
        public ICommand ComandoSelecionarEmpresa { get; set; }
        public Command ComandoBuscarConferenciaTurno { get; set; }
        public ObservableCollection<TurnoDTO> Turnos { set; get; }
        public ICommand ComandoSelecionarTodos { set; get; }
        /// <summary>
        /// Read only inside CarregarTurnos, which copies it onto every shift; changing it alone
        /// leaves already-loaded items untouched until the list is rebuilt.
        /// </summary>
        public Boolean SelecionadoTodos { set; get; }
        public Boolean ListaVisivel { set; get; }
        #endregion

        public ConferenciaTurnoFiltroViewModel() : base(typeof(ConferenciaTurnoFiltroPage))
        {
            ListaVisivel = true;
            // Starts as the logged-in user's company; later selections overwrite fields of this
            // same instance instead of replacing it.
            Empresa = new Empresa(ArquivosSistema.Instancia.ObterUsuarioLogado().Empresa);
            ComandoLimpar = new Command(LimparCampos);
            ComandoBuscarTurnos = new Command(EventoBuscarTurnos);
            ComandoSelecionarEmpresa = new Command(EventoSelecionarEmpresa);
            ComandoBuscarConferenciaTurno = new Command(EventoBuscarConferenciaTurno);
            ComandoSelecionarTodos = new Command(EventoSelecionarTodosTurnos);
            CarregarCamposData();
            Turnos = new ObservableCollection<TurnoDTO>();
        }

        #region Carregar Dados

        /// <summary>
        /// Copies the three fields into the existing Empresa object, so no setter runs; raising
        /// Empresa by hand is what makes bindings re-read it.
        /// </summary>
        public void CarregarEmpresaSelecionada(Empresa empresa)
        {
            Empresa.IdEmpresa = empresa.IdEmpresa;
            Empresa.CNPJEmpresa = empresa.CNPJEmpresa;
            Empresa.DescricaoEmpresa = empresa.DescricaoEmpresa;
            OnPropertyChanged(nameof(Empresa));
        }
        #endregion

        #region Métodos
        private void LimparCampos()
        {
            // Resets to a placeholder described as "NENHUM" with no id assigned, which the
            // IdEmpresa > 0 guards then treat as no company chosen; the loaded shift list is left
            // as it is.
            CarregarEmpresaSelecionada(new Empresa() { DescricaoEmpresa = "NENHUM" });
            CarregarCamposData();

        }

        private void CarregarCamposData()
        {
            // Both ends take the current moment, time of day included, so the default range is a
            // single day.
            DataInicio = DateTime.Now;
            DataTermino = DateTime.Now;
            OnPropertyChanged(nameof(DataInicio));
            OnPropertyChanged(nameof(DataTermino));
        }

        /// <summary>
        /// async void because it is the Command target; the busy state set here is cleared in
        /// CarregarTurnos' finally block, not in this method.
        /// </summary>
        private async void EventoBuscarTurnos()
        {
            if (Empresa.IdEmpresa > 0)
            {
                AlterarStatusBotaoParaAguardando(true);
                await CarregarTurnos(null);
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Informação", "Selecione uma empresa antes de continuar.", "ENTENDI");
            }
        }

        /// <summary>
        /// With a null argument it fetches shifts for the company and period from the server; with
        /// a list it rebuilds Turnos from that list, which is how select-all reapplies the flag.
        /// </summary>
        private async Task CarregarTurnos(IList<TurnoDTO> turnos)
        {
            try
            {
                IsBusySelectAll = true;
                OnPropertyChanged(nameof(IsBusySelectAll));
                OnPropertyChanged(nameof(IsNotBusySelectAll));
                ListaVisivel = false;
                OnPropertyChanged(nameof(ListaVisivel));
                // The await yields briefly so the busy and hidden state can be rendered before the
                // collection is emptied and refilled.
                await Task.Delay(5);
                // Clearing happens before the list argument is read, which is why callers must
                // pass a separate copy rather than Turnos itself.
                Turnos.Clear();
                if (turnos == null)
                {
                    turnos = await FactoryClienteRest.Instancia.RelatoriosTurno.ObterTurnoPorPeriodo(Empresa.IdEmpresa, DataInicio, DataTermino);
                }

                foreach (var item in turnos)
                {
                    // Every item is overwritten with SelecionadoTodos, so individual checks made
                    // before a reload are lost.
                    item.Selecionado = SelecionadoTodos;
                    Turnos.Add(item);
                }
            }
            catch (Exception ex)
            {
                var mensagem = "Ocorreu um erro ao carregar os dados. Por favor, entre em contato com o Suporte da Meta Tecnologia.\nMotivo: " + ex.Message;
                // The base handler receives the exception text appended to the fixed support
                // message.
                await MostrarMensagemErroEVoltarTelaAnterior(mensagem);
            }
            finally
            {
                // Runs after success or failure; if an exception hit midway, Turnos keeps whatever
                // items were added before it, and the list is shown again and the buttons
                // re-enabled.
                OnPropertyChanged(nameof(Turnos));
                AlterarStatusBotaoParaAguardando(false);
                ListaVisivel = true;
                OnPropertyChanged(nameof(ListaVisivel));
                IsBusySelectAll = false;
                OnPropertyChanged(nameof(IsBusySelectAll));
                OnPropertyChanged(nameof(IsNotBusySelectAll));
            }
        }

        private async void EventoSelecionarEmpresa()
        {
            try
            {
                await Navegar(typeof(FiltroEmpresaViewModel));
            }
            catch (Exception ex)
            {
                await MostrarMensagemErroEVoltarTelaAnterior(ex);
            }
        }
        private async void EventoSelecionarTodosTurnos()
        {
            // ToList takes a snapshot because CarregarTurnos clears Turnos before iterating;
            // passing Turnos directly would iterate an already emptied collection and drop every
            // shift.
            IList<TurnoDTO> listaRetorno = Turnos.ToList();
            await CarregarTurnos(listaRetorno);
        }

        /// <summary>
        /// Builds the report from the checked shifts only and opens the result screen when data
        /// comes back.
        /// </summary>
        private async void EventoBuscarConferenciaTurno()
        {
            try
            {
                if (Empresa.IdEmpresa > 0)
                {
                    IsBusyRelatorio = true;
                    OnPropertyChanged(nameof(IsBusyRelatorio));
                    OnPropertyChanged(nameof(IsNotBusyRelatorio));

                    // Only items whose Selecionado is true contribute ids to the text sent to the
                    // server.
                    String identificadoresTurno = Turnos.Where(x => x.Selecionado).Select(x => x.IdTurno).GerarTextoComOsIdentificadoresDivididosPorVirgulaNativo();

                    IList<ConferenciaTurnoDTO> conferencias = await FactoryClienteRest.Instancia.RelatoriosTurno.ObterConferenciaTurno(
                        Empresa.IdEmpresa, identificadoresTurno
                        );

					// A null or empty result shows a message instead of navigating, so the result
					// screen never opens without data.
					if (conferencias != null && conferencias.Count > 0)
					{
                        // The result model is filled after navigation returns it; the as cast
                        // yields null if Navegar returns another type.
                        ConferenciaTurnoResultadoViewModel viewModel = await Navegar(typeof(ConferenciaTurnoResultadoViewModel)) as ConferenciaTurnoResultadoViewModel;

						viewModel.CarregarConferenciaTurno(conferencias);
					}
					else
						await Application.Current.MainPage.DisplayAlert("TalleVex", "Não existe dados para o turno selecionado.", "ENTENDI");
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Informação", "Selecione uma empresa antes de continuar.", "ENTENDI");
                }
            }
            catch (Exception ex)
            {
                var mensagem = "Ocorreu um erro ao carregar os dados. Por favor, entre em contato com o Suporte da Meta Tecnologia.\nMotivo: " + ex.Message;
                await MostrarMensagemErroEVoltarTelaAnterior(mensagem);
                
            }
            finally
            {
                // Cleared after success, empty result, missing company or error alike, re-enabling
                // the report button.
                IsBusyRelatorio = false;
                OnPropertyChanged(nameof(IsBusyRelatorio));
                OnPropertyChanged(nameof(IsNotBusyRelatorio));
            }
        }
        #endregion
    }

    /// <summary>
    /// Result screen; totals are derived on each read from the two grouped collections.
    /// </summary>
    public class ConferenciaTurnoResultadoViewModel : AViewModel
    {

        #region Propriedades
        /// <summary>
        /// Recomputed on every read with no caching, so it reflects Movimentacoes at the moment the
        /// proxy name is raised.
        /// </summary>
        private Decimal TotalGeralMovimentacao
        {
            get
            {
                return Movimentacoes.Sum(x => x.TotalGrupo);
            }
        }

        public String TotalGeralMovimentacaoProxy
        {
            get
            {
                // N2 uses the current culture with two decimals: 1234.5 becomes "R$ 1,234.50"
                // under en-US or "R$ 1.234,50" under pt-BR.
                return "R$ " + TotalGeralMovimentacao.ToString("N2");
            }
        }

        private Decimal TotalGeralFinalizadora
        {
            get
            {
                return Finalizadoras.Sum(x => x.TotalGrupo);
            }
        }

        public String TotalGeralFinalizadoraProxy
        {
            get
            {
                return "R$ " + TotalGeralFinalizadora.ToString("N2");
            }
        }

        private Decimal TotalGeralTotalInformado
        {
            get
            {
                return Finalizadoras.Sum(x => x.TotalInformado);
            }
        }

        public String TotalGeralTotalInformadoProxy
        {
            get
            {
                return "R$ " + TotalGeralTotalInformado.ToString("N2");
            }
        }

        private Decimal TotalGeralTotalDiferenca
        {
            get
            {
                // Each group's difference is its total minus its informed amount, so this equals
                // TotalGeralFinalizadora minus TotalGeralTotalInformado.
                return Finalizadoras.Sum(x => x.TotalDiferenca);
            }
        }

        public String TotalGeralDiferencaProxy
        {
            get
            {
                return "R$ " + TotalGeralTotalDiferenca.ToString("N2");
            }
        }

        public TurnoDTO Turno { get; set; }
        public ObservableCollection<ConferenciaTurnoDTO> Finalizadoras { get; set; }
        public ObservableCollection<ConferenciaTurnoDTO> Movimentacoes { get; set; }

        #endregion

        public ConferenciaTurnoResultadoViewModel() : base(typeof(ConferenciaTurnoResultadoPage))
        {
            Finalizadoras = new ObservableCollection<ConferenciaTurnoDTO>();
            Movimentacoes = new ObservableCollection<ConferenciaTurnoDTO>();
        }

        /// <summary>
        /// Appends to the existing collections without clearing them, and groups within each
        /// incoming record separately, so a Grupo present in two records produces two entries.
        /// </summary>
        public void CarregarConferenciaTurno(IList<ConferenciaTurnoDTO> conferencias)
        {
            foreach (ConferenciaTurnoDTO conferenciaTurno in conferencias)
            {
                //Dados Movimentações
                foreach (var item in conferenciaTurno.ListaMovimentacao.GroupBy(x => x.Grupo))
                {
                    // Example: movements (A, X, 10), (A, X, 5), (A, Y, 2) as (Grupo, Finalizadora,
                    // Total) give one group A with TotalGrupo 17 and children X = 15 and Y = 2.
                    ConferenciaTurnoDTO conferenciaTurnoDTO = new ConferenciaTurnoDTO();
                    conferenciaTurnoDTO.Grupo = item.Key;
                    conferenciaTurnoDTO.TotalGrupo = item.Sum(x => x.Total);
                    conferenciaTurnoDTO.ListaMovimentacao = item.GroupBy(x => x.Finalizadora).Select(x => new ConferenciaTurnoDTO
                    {
                        Finalizadora = x.Key,
                        Total = x.Sum(y => y.Total),
                        Informado = x.Sum(y => y.Informado),
                        Diferenca = x.Sum(y => y.Diferenca)
                    }).ToList();
                    Movimentacoes.Add(conferenciaTurnoDTO);
                }

                //Dados Finalizadoras
                foreach (var item in conferenciaTurno.ListaFinalizadora.GroupBy(x => x.Grupo))
                {
                    ConferenciaTurnoDTO conferenciaTurnoDTO = new ConferenciaTurnoDTO();
                    conferenciaTurnoDTO.Grupo = item.Key;
                    conferenciaTurnoDTO.TotalGrupo = item.Sum(x => x.Total);
                    // Sums InformadoAgrupado, not Informado; with TotalGrupo 100 and informed 90,
                    // TotalDiferenca becomes 10.
                    conferenciaTurnoDTO.TotalInformado = item.Sum(x => x.InformadoAgrupado);
                    conferenciaTurnoDTO.TotalDiferenca = conferenciaTurnoDTO.TotalGrupo - conferenciaTurnoDTO.TotalInformado;
                    // Child rows carry only Finalizadora and summed Total; informed and difference
                    // values exist only at group level here.
                    conferenciaTurnoDTO.ListaFinalizadora = item.GroupBy(x => x.Finalizadora)
                       .Select(x => new ConferenciaTurnoDTO
                    {
                        Finalizadora = x.Key,
                        Total = x.Sum(y => y.Total)
                    }).ToList();
                    Finalizadoras.Add(conferenciaTurnoDTO);
                }
            }

            OnPropertyChanged(nameof(Finalizadoras));
            OnPropertyChanged(nameof(Movimentacoes));
            // The total properties have no setters, so they must be raised after the collections
            // are filled or the labels keep their earlier values.
            OnPropertyChanged(nameof(TotalGeralMovimentacaoProxy));
            OnPropertyChanged(nameof(TotalGeralFinalizadoraProxy));
            OnPropertyChanged(nameof(TotalGeralTotalInformadoProxy));
            OnPropertyChanged(nameof(TotalGeralDiferencaProxy));
        }
    }
}
