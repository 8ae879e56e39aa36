/*
 * Collects a date range, a company and a fuel for the fuel sales projection, fetches the
 * projection from the sales-report REST client and hands it to a ProjecaoVendaResultadoViewModel.
 * The fuel list depends on the company. The constructor, CarregarEmpresaSelecionada and
 * LimparCampos each reload it through CarregarCombustiveis, which empties the list and refills it
 * only for a company with a positive id. The search is a command whose parameter is the chosen
 * fuel, so each run queries a single fuel.
 */
using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.Cliente;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.View.Relatorios;
using TorsaFen.Meta.ViewModel.Filtro;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Relatorios
{
    public class ProjecaoVendaFiltroViewModel : AViewModel
    {
        #region Propriedade

        public DateTime DataInicio { get; set; }
        public DateTime DataTermino { get; set; }
        public ICommand ComandoSelecionarEmpresa { get; set; }
        /// <summary>
        /// Receives the fuel as the command parameter; its IdCombustivelVersoes is what the query
        /// sends.
        /// </summary>
        public Command<Combustivel> ComandoBuscarProjecaoVenda { get; set; }

        private IEmpresa empresa;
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

        private ObservableCollection<Combustivel> combustiveis;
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

        #endregion Propriedade

        #region Construtor

        public ProjecaoVendaFiltroViewModel() : base(typeof(ProjecaoVendaFiltroPage))
        {
            // Default range runs from one calendar month before now up to now.
            DefinirDataPadrao();
            Empresa = new Empresa(ArquivosSistema.Instancia.ObterUsuarioLogado().Empresa);
            Combustiveis = new ObservableCollection<Combustivel>();
            ComandoLimpar = new Command(LimparCampos);
            ComandoSelecionarEmpresa = new Command(EventoSelecionarEmpresa);
            ComandoBuscarProjecaoVenda = new Command<Combustivel>(EventoBuscarProjecaoVenda);

            // Runs as async void without being awaited, so the constructor returns before the fuel
            // list is filled.
            CarregarCombustiveis();
        }

        #endregion Construtor

        #region Metodo

        /// <summary>
        /// Copies the fields into the existing Empresa object and announces the change, then
        /// reloads the fuels for the new id.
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
            // CarregarEmpresaSelecionada starts a fuel load itself; when the cleared id is not
            // positive, both loads only empty the list.
            CarregarEmpresaSelecionada(new Empresa { DescricaoEmpresa = "NENHUM" });
            CarregarCombustiveis();
        }

        private void DefinirDataPadrao()
        {
            DataTermino = DateTime.Now;
            // AddMonths keeps the day of month where it exists and otherwise clamps it, e.g. going
            // back from the 31st lands on the last day of a shorter previous month.
            DataInicio = DateTime.Now.AddMonths(-1);
        }

        private async void CarregarCombustiveis()
        {
            try
            {
                // Emptied at once so the previous company's fuels are not shown while new ones
                // load; with no positive company id the list stays empty.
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

        private async void EventoBuscarProjecaoVenda(Combustivel combustivel)
        {
            try
            {
                // Only the company is checked; the dates are sent as they stand.
                if (Empresa.IdEmpresa > 0)
                {
                    AlterarStatusBotaoParaAguardando(true);

                    // The chosen fuel's version id and the current date range go into a single
                    // request.
                    IList<ProjecaoVendaCombustivel> listaProjecaoVenda = await FactoryClienteRest.Instancia.RelatoriosVenda.ObterProjecaoVendaCombustivel(DataInicio, DataTermino, Empresa.IdEmpresa, combustivel.IdCombustivelVersoes);

                    AlterarStatusBotaoParaAguardando(false);

                    if (listaProjecaoVenda != null && listaProjecaoVenda.Count > 0)
                    {
                        ProjecaoVendaResultadoViewModel viewModel = await Navegar(typeof(ProjecaoVendaResultadoViewModel)) as ProjecaoVendaResultadoViewModel;
                        // The dates used in the query are passed along so the result page can
                        // stamp them on the projection it shows.
                        viewModel.BuscarProjecaoVendaCombustivel(listaProjecaoVenda, DataInicio, DataTermino);
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Informação", "Não existe dados para filtro informado.", "ENTENDI");
                    }
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Informação", "Selecione uma empresa antes de continuar.", "ENTENDI");
                }
            }
            catch (Exception ex)
            {
                // The button is reset here too, because the failure may happen after it was marked
                // as waiting.
                AlterarStatusBotaoParaAguardando(false);

                string mensagemErro = "Ocorreu um erro ao carregar os dados. Por favor, entre em contato com o Suporte da Exemplo Sistemas.\nMotivo: " + ex.Message;
                await MostrarMensagemErroEVoltarTelaAnterior(mensagemErro);
            }
        }

        #endregion Metodo
    }
}
