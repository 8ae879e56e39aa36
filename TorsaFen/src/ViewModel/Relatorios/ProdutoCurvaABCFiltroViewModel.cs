/*
 * Collects a company, a date range and a ranking type for the product ABC report, then fetches
 * that company's ABC sales data for the range and hands it, with the ranking type, to the result
 * screen. The company starts as a copy of the logged-in user's company. CarregarEmpresaSelecionada
 * copies a chosen company's fields into that held instance. Clearing swaps in an unselected
 * placeholder and resets both dates to now. A search with no company id shows an alert instead of
 * making a request.
 */
using System;
using System.Windows.Input;

using Xamarin.Forms;

using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Cliente;
using TorsaFen.Meta.View.Relatorios;
using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.ViewModel.Filtro;

namespace TorsaFen.Meta.ViewModel.Relatorios
{
    /// <summary>
    /// Filter screen for the product ABC report: company, date range and whether ranking uses value
    /// or quantity.
    /// </summary>
    public class ProdutoCurvaABCFiltroViewModel : AViewModel
    {
        public IEmpresa Empresa { get; set; }

        public DateTime DataInicio { get; set; }

        public DateTime DataTermino { get; set; }

        public string TipoRanqueamento { get; set; }

        public ICommand ComandoBuscarCurvaABC { get; set; }

        public ICommand ComandoSelecionarEmpresa { get; set; }

        public ProdutoCurvaABCFiltroViewModel() : base(typeof(ProdutoCurvaABCFiltroPage))
        {
            Empresa = new Empresa(ArquivosSistema.Instancia.ObterUsuarioLogado().Empresa);

            ComandoLimpar = new Command(LimparCampos);
            ComandoBuscarCurvaABC = new Command(EventoBuscarCurvaABC);
            ComandoSelecionarEmpresa = new Command(EventoSelecionarEmpresa);

            CarregarCamposData();
            // "TOTAL" ranks by sale value; any other non-blank value ranks by quantity in the
            // result screen.
            TipoRanqueamento = "TOTAL";
        }

        /// <summary>
        /// Copies into the existing instance instead of replacing it, so views bound to Empresa
        /// keep the same object; the property-changed event makes them reread it.
        /// </summary>
        public void CarregarEmpresaSelecionada(Empresa empresa)
        {
            Empresa.IdEmpresa = empresa.IdEmpresa;
            Empresa.CNPJEmpresa = empresa.CNPJEmpresa;
            Empresa.DescricaoEmpresa = empresa.DescricaoEmpresa;

            OnPropertyChanged("Empresa");
        }

        private void LimparCampos()
        {
            // The placeholder leaves IdEmpresa at its default, so a search after clearing shows
            // the select-company alert until another company is chosen.
            CarregarEmpresaSelecionada(new Empresa { DescricaoEmpresa = "NENHUM" });
            CarregarCamposData();
        }

        private void CarregarCamposData()
        {
            // Both dates start at now, so the default range is the current day only.
            DataInicio = DateTime.Now;
            DataTermino = DateTime.Now;
            // The date properties are plain auto-properties that raise no change events, so the
            // view is told explicitly.
            OnPropertyChanged(nameof(DataInicio));
            OnPropertyChanged(nameof(DataTermino));
        }

        private async void EventoBuscarCurvaABC()
        {
            try
            {
                // An IdEmpresa of zero or less counts as no company selected.
                if (Empresa.IdEmpresa > 0)
                {
                    AlterarStatusBotaoParaAguardando(true);

                    // Both dates are sent as held, including the time of day that DateTime.Now
                    // gave them.
                    var vendasFiltradas = await FactoryClienteRest.Instancia.RelatoriosVenda.ObterCurvaABCProduto(Empresa.IdEmpresa, DataInicio, DataTermino);

                    // The waiting state is released before navigating; the catch releases it too
                    // if any awaited step throws.
                    AlterarStatusBotaoParaAguardando(false);

                    // A null or empty answer shows an information alert and stays on this screen.
                    if (vendasFiltradas != null && vendasFiltradas.Count > 0)
                    {
                        var viewModelResultado = await Navegar(typeof(ProdutoCurvaABCResultadoViewModel)) as ProdutoCurvaABCResultadoViewModel;

                        // The ranking type is passed at the moment of the search; changing it
                        // later has no effect on this result.
                        viewModelResultado.BuscarVendas(vendasFiltradas, TipoRanqueamento);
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
                AlterarStatusBotaoParaAguardando(false);

                // The exception text follows "Motivo:" so the user sees the cause.
                string mensagemErro = "Ocorreu um erro ao carregar os dados. Por favor, entre em contato com o Suporte da Meta Tecnologia.\nMotivo: " + ex.Message;

                await MostrarMensagemErroEVoltarTelaAnterior(mensagemErro);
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
    }
}
