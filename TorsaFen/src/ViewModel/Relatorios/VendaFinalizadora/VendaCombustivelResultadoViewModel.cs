/*
 * Top-level fuel sales report that totals litres and value over the whole list, then groups the
 * sales by Descricao. Each group gets a colour by its position, a chart entry and a list row. The
 * constructor loads first and then builds the DonutChart over the filled Entidades collection.
 * Selecting a row forwards that fuel's raw items and the period to either the payment-type
 * breakdown or the partner breakdown view model, chosen by TipoFiltro.
 */
using TorsaFen.Meta.Modelo.Relatorios;
using TorsaFen.Meta.View.Relatorios.VendaCombustivel;
using Microcharts;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Relatorios.VendaFinalizadora
{
    /// <summary>
    /// View model da tela VendaDeCombustivelResultadoPage
    /// </summary>
	public class VendaCombustivelResultadoViewModel : AViewModel
	{
        /// <summary>
        /// Total litres with three decimals in the current culture followed by "LTs", e.g. 1234.5
        /// gives "1,234.500LTs" under an en-US culture.
        /// </summary>
        public string LitrosTotalProxy { get { return $"{TotalLitros:N3}LTs"; } }
        /// <summary>
        /// Total value with two decimals, prefixed with "R$ ".
        /// </summary>
        public String TotalValorProxy { get { return $"R$ {TotalValor:N2}"; } }
        /// <summary>
        /// Set only by the load, without change notification; the two display properties above read
        /// these values when bound.
        /// </summary>
        public decimal TotalLitros { get; set; }

        public decimal TotalValor { get; set; }

        /// <summary>
        /// Decides which breakdown opens on selection; the constructor sets it to "TOTAL POR
        /// FINALIZADORA".
        /// </summary>
        public String TipoFiltro { get; set; }

        private DateTime Inicio { get; set; }
        private DateTime Termino { get; set; }
        public bool Carregando { get; set; }
        private Chart grafico;
        public Chart Grafico { get { return grafico; } set { grafico = value; } }
        public ObservableCollection<Microcharts.Entry> Entidades { get; set; }
        public ObservableCollection<VendaCombustivelDTO> VendasCombustivel { get; set; }
        public Command<VendaCombustivelDTO> ComandoSelecionarCombustivel { get; set; }

        /// <summary>
        /// Construtor
        /// </summary>
        /// <param name="parametros"></param>
        public VendaCombustivelResultadoViewModel(params Object[] parametros) : base(typeof(VendaDeCombustivelResultadoPage))
        {
            Carregando = true;
            TipoFiltro = "TOTAL POR FINALIZADORA";
            Entidades = new ObservableCollection<Microcharts.Entry>();
            VendasCombustivel = new ObservableCollection<VendaCombustivelDTO>();
            // Positional parameters: [0] the list, [1] the start and [2] the end. Any other list
            // type becomes null and shows the no-data alert, while the DateTime casts throw on
            // missing or mistyped slots.
            IList<VendaCombustivelDTO> lista = parametros[0] as IList<VendaCombustivelDTO>;
            Inicio = (DateTime)parametros[1];
            Termino = (DateTime)parametros[2];
            CarregarVendasCombustivel(lista);
            // Built after the load so that Entries refers to the already filled Entidades; labels
            // use size 30.
            Grafico = new DonutChart
            {
                Entries = Entidades,
                LabelTextSize = 30,
            };
            ComandoSelecionarCombustivel = new Command<VendaCombustivelDTO>(EventoSelecionarCombustivel);
        }

        /// <summary>
        /// Método para carregar a lista de vendas de combustível para tela
        /// </summary>
        /// <param name="lista"></param>
        public async void CarregarVendasCombustivel(IList<VendaCombustivelDTO> lista)
        {
            int valorPorcentagem = 100;

            try
            {
                if (lista != null && lista.Count > 0)
                {
                    // Both totals sum every item, treating nulls as zero and including negative
                    // values. They are the base for the shares below.
                    TotalLitros = lista.Sum(x => x.VendaCaixaLitros.GetValueOrDefault());
                    TotalValor = lista.Sum(x => x.ValorTotalVenda.GetValueOrDefault());
                    IList<VendaCombustivelDTO> listaProcessada = new List<VendaCombustivelDTO>();
                    // Counts groups in first-appearance order, so each fuel's colour depends on
                    // where it first appears in the list, not on its share.
                    int posicao = 0;
                    foreach (var grupo in lista.GroupBy(x => x.Descricao))
                    {
                        VendaCombustivelDTO vendaCombustivelDTO = new VendaCombustivelDTO
                        {
                            Descricao = grupo.Key,
                            ValorTotalVenda = grupo.Sum(x => x.ValorTotalVenda),
                            VendaCaixaLitros = grupo.Sum(x => x.VendaCaixaLitros),
                            CorCombustivel = TorsaFen.Meta.Util.Util.ObterCor(posicao)
                        };
                        // Share of TotalValor in percent, e.g. 750 of 1000 gives 75. If TotalValor
                        // is zero the division throws and the catch shows the error.
                        vendaCombustivelDTO.Porcentagem = (float)(vendaCombustivelDTO.ValorTotalVenda * valorPorcentagem / TotalValor);
                        // The group's raw items are kept so selection can pass them to the
                        // breakdown screens.
                        vendaCombustivelDTO.ListaVendaCombustivel = grupo.ToList();

                        // One chart slice per fuel, in grouping order and coloured by position.
                        Entidades.Add(new Microcharts.Entry(vendaCombustivelDTO.Porcentagem)
                        {
                            Color = SkiaSharp.SKColor.Parse(vendaCombustivelDTO.CorCombustivel),
                            ValueLabel = vendaCombustivelDTO.PorcentagemProxy
                        });

                        listaProcessada.Add(vendaCombustivelDTO);
                        posicao++;
                    }

                    // The list is sorted by descending share, while the chart keeps grouping
                    // order.
                    foreach (var vendaCombustivel in listaProcessada.OrderByDescending(x => x.Porcentagem))
                        VendasCombustivel.Add(vendaCombustivel);

                    OnPropertyChanged(nameof(Grafico));
                    OnPropertyChanged(nameof(VendasCombustivel));
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("TalleVex", "Não existem dados para o filtro informado.", "ENTENDI");
                    await VoltarAnterior();
                }
            }
            catch (Exception e)
            {
                await MostrarMensagemErroEVoltarTelaAnterior(e);
            }
            finally
            {
                Carregando = false;
                OnPropertyChanged(nameof(Carregando));
            }
        }
        private async void EventoSelecionarCombustivel(VendaCombustivelDTO venda)
        {
            try
            {
                // Plain string comparison; any other TipoFiltro value opens the partner breakdown.
                // Both targets receive the items, start and end in the same positional order.
                if (TipoFiltro == "TOTAL POR FINALIZADORA")
                    await Navegar(typeof(VendaCombustivelFinalizadoraResultadoViewModel), venda.ListaVendaCombustivel, Inicio, Termino);
                else
                    await Navegar(typeof(VendaCombustivelFentistaResultadoViewModel), venda.ListaVendaCombustivel, Inicio, Termino);
            }
            catch (Exception e)
            {
                // The exception message is appended to the text shown before returning to the
                // previous screen.
                String mensagemErro = "Ocorreu um erro ao selecionar uma finalizadora. Por favor, entre em contato com o Suporte da Vertice Sistemas.\nMotivo: " + e.Message;
                await MostrarMensagemErroEVoltarTelaAnterior(mensagemErro);
            }
        }
    }
}
