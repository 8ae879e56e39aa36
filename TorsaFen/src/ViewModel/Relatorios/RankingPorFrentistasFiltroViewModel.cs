/*
 * Collects a date range, a company and a set of fuels for the attendant sales ranking, fetches the
 * ranking from the sales-report REST client and hands the rows to a
 * RankingPorFrentistasResultadoViewModel. The fuel list is reloaded whenever the company changes.
 * Each fuel carries its own Selecionado flag, and EventoSelecionarTodos sets that flag on every
 * fuel from SelecionadoTodos. Before querying, ValidarCamposObrigatorios throws
 * OperationCanceledException when the company or the fuel selection is missing; the search shows
 * that as an information message and sends other failures to
 * MostrarMensagemErroEVoltarTelaAnterior.
 */
using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.Cliente;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.View.Relatorios;
using TorsaFen.Meta.ViewModel.Filtro;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Relatorios
{
    public class RankingPorFrentistasFiltroViewModel : AViewModel
    {
        #region Propriedade

        private IEmpresa empresa;
        private DateTime dataFinal;
        private DateTime dataInicial;
        private ObservableCollection<Combustivel> combustiveis;

        public DateTime DataFinal
        {
            get
            {
                return dataFinal;
            }
            set
            {
                dataFinal = value;
            }
        }

        public DateTime DataInicial
        {
            get
            {
                return dataInicial;
            }
            set
            {
                dataInicial = value;
            }
        }

        /// <summary>
        /// Read when the select-all command runs, and its value is copied to every fuel's
        /// Selecionado.
        /// </summary>
        public bool SelecionadoTodos { get; set; }

        public ICommand ComandoSelecionarTodos { get; set; }

        /// <summary>
        /// Computed from the base class's IsNotBusy on each read; this class raises no change
        /// notification for it.
        /// </summary>
        public bool IsNotBusySelectAll => IsNotBusy;
        public ICommand ComandoSelecionarEmpresa { get; set; }

        public ObservableCollection<Combustivel> Combustiveis
        {
            get
            {
                return combustiveis;
            }
            set
            {
                combustiveis = value;
            }
        }

        public Command ComandoBuscarRankingFrentista { get; set; }

        public IEmpresa Empresa
        {
            get
            {
                return empresa;
            }
            set
            {
                empresa = value;
            }
        }

        #endregion Propriedade

        #region Construtor

        public RankingPorFrentistasFiltroViewModel() : base(typeof(RankingFrentistasFiltroPage))
        {
            Empresa = new Empresa(ArquivosSistema.Instancia.ObterUsuarioLogado().Empresa);
            Combustiveis = new ObservableCollection<Combustivel>();
            ComandoLimpar = new Command(LimparCampos);
            ComandoSelecionarTodos = new Command(EventoSelecionarTodos);
            ComandoSelecionarEmpresa = new Command(EventoSelecionarEmpresa);
            ComandoBuscarRankingFrentista = new Command(EventoBuscarRankingFrentista);

            // Dates are set before the fuel load starts; the load is async void and finishes after
            // the constructor returns.
            CarregarCamposData();
            CarregarCombustiveis();
        }

        #endregion Construtor

        #region Metodo

        /// <summary>
        /// Copies the fields into the existing Empresa object and announces the change, then
        /// reloads the fuels for the new id, which drops any earlier selection.
        /// </summary>
        public void CarregarEmpresaSelecionada(Empresa empresa)
        {
            Empresa.IdEmpresa = empresa.IdEmpresa;
            Empresa.CNPJEmpresa = empresa.CNPJEmpresa;
            Empresa.DescricaoEmpresa = empresa.DescricaoEmpresa;

            OnPropertyChanged(nameof(Empresa));
            CarregarCombustiveis();
        }

        private void LimparCampos()
        {
            // Dates are reset before the company, so clearing returns both dates to today.
            CarregarCamposData();
            // CarregarEmpresaSelecionada starts a fuel load itself; when the cleared id is not
            // positive, both loads only empty the list.
            CarregarEmpresaSelecionada(new Empresa { DescricaoEmpresa = "NENHUM" });
            CarregarCombustiveis();
        }

        private void CarregarCamposData()
        {
            // Writes the fields directly and raises both dates; both start as now, so the
            // default range is today only.
            dataFinal = DateTime.Now;
            dataInicial = DateTime.Now;
            OnPropertyChanged(nameof(DataInicial));
            OnPropertyChanged(nameof(DataFinal));
        }

        /// <summary>
        /// Signals failure by throwing, so the caller's OperationCanceledException catch shows the
        /// text as a plain message. The company is checked before the fuel selection, so only one
        /// message appears at a time.
        /// </summary>
        private void ValidarCamposObrigatorios()
        {
            if (Empresa.IdEmpresa <= 0)
            {
                throw new OperationCanceledException("Selecione uma empresa antes de continuar.");
            }
            else if (!Combustiveis.Any(x => x.Selecionado))
            {
                throw new OperationCanceledException("Selecione ao menos um combustível antes de continuar.");
            }
        }

        private async void CarregarCombustiveis()
        {
            try
            {
                // Emptied at once so the previous company's fuels and their selection vanish while
                // the new ones load.
                Combustiveis.Clear();

                if (Empresa.IdEmpresa > 0)
                {
                    // The id is captured before the await so that the stale-answer check below can
                    // compare it with the company chosen when the answer arrives.
                    long idEmpresa = Empresa.IdEmpresa;
                    IList<Combustivel> combustiveis = await FactoryClienteRest.Instancia.Combustivel.ObterTodosCombustiveis(idEmpresa);

                    // Loads overlap when the company changes during one: only the answer for the
                    // company still chosen fills the list, replacing what another load added.
                    if (idEmpresa != Empresa.IdEmpresa)
                        return;
                    Combustiveis.Clear();

                    foreach (Combustivel item in combustiveis)
                    {
                        Combustiveis.Add(item);
                    }

                    OnPropertyChanged(nameof(Combustiveis));
                }
            }
            catch (Exception ex)
            {
                await MostrarMensagemErroEVoltarTelaAnterior(ex);
            }
        }

        /// <summary>
        /// Works from a copy: Combustiveis is emptied and refilled with the same items after each
        /// one's Selecionado is set, so the collection raises a reset and one add per item. E.g.
        /// with three fuels and SelecionadoTodos true, all three come back selected in their
        /// original order.
        /// </summary>
        private void EventoSelecionarTodos()
        {
            IList<Combustivel> combustiveis = Combustiveis.ToList();
            try
            {
                Combustiveis.Clear();
                foreach (Combustivel item in combustiveis)
                {
                    item.Selecionado = SelecionadoTodos;
                    Combustiveis.Add(item);
                }
            }
            catch (Exception)
            {
                // Refills the list from the copy taken before it was emptied.
                foreach (Combustivel item in combustiveis)
                {
                    Combustiveis.Add(item);
                }
            }
            finally
            {
                // Raised in every case, after success or after the refill in the catch.
                OnPropertyChanged(nameof(Combustiveis));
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

        private async void EventoBuscarRankingFrentista()
        {
            try
            {
                // Marked as waiting before validation, so both catch blocks below must reset it.
                AlterarStatusBotaoParaAguardando(true);

                ValidarCamposObrigatorios();

                // Starts as every fuel and is narrowed to the selected ones when any is selected;
                // the REST call receives the Combustivel objects themselves.
                IList<Combustivel> filtroCombustiveis = Combustiveis.ToList();

                if (Combustiveis.Any(x => x.Selecionado))
                {
                    filtroCombustiveis = Combustiveis.Where(x => x.Selecionado).ToList();
                }

                IList<RankingFrentistasDetalhe> listaRankingFrentistas = await FactoryClienteRest.Instancia.RelatoriosVenda.ObterVendaCombustivelPorFuncionario(DataInicial, DataFinal, Empresa.IdEmpresa, filtroCombustiveis);

                AlterarStatusBotaoParaAguardando(false);

                if (listaRankingFrentistas != null && listaRankingFrentistas.Count > 0)
                {
                    // The result view model is the instance Navegar returns, and it is filled only
                    // after navigation has completed.
                    RankingPorFrentistasResultadoViewModel viewModel = await Navegar(typeof(RankingPorFrentistasResultadoViewModel)) as RankingPorFrentistasResultadoViewModel;
                    viewModel.BuscarRankingFrentistas(listaRankingFrentistas);
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Informação", "Não existe dados para filtro informado.", "ENTENDI");
                }
            }
            catch (OperationCanceledException exValidador)
            {
                // Validation messages are shown as information and the page stays open;
                // TaskCanceledException derives from OperationCanceledException, so a cancelled
                // task also lands in this catch.
                AlterarStatusBotaoParaAguardando(false);
                await Application.Current.MainPage.DisplayAlert("Informação", exValidador.Message, "ENTENDI");
            }
            catch (Exception ex)
            {
                // Any other failure resets the button and goes to the error handler with the
                // exception text appended.
                AlterarStatusBotaoParaAguardando(false);

                string mensagemErro = "Ocorreu um erro ao carregar os dados. Por favor, entre em contato com o Suporte da Exemplo Sistemas.\nMotivo: " + ex.Message;
                await MostrarMensagemErroEVoltarTelaAnterior(mensagemErro);
            }
        }

        #endregion Metodo
    }
}
