/*
 * Builds the sales part of a dashboard. CarregarDashBoardComponente fetches the sales rows for a
 * period and company through the REST client. It then splits them into a top-three product list
 * with a remainder row, a per-fuel list with a point chart, and an average ticket. Totals and
 * collections are only ever appended to, so LimparDados has to run before a reload or the figures
 * add onto the previous period. Every state change is posted to the UI thread, and the view
 * refreshes when a property change is raised on the parent HomeViewModel.
 */
using TorsaFen.Meta.Cliente;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Modelo.Enumeradores;
using TorsaFen.Meta.Modelo.Relatorios.Venda;
using TorsaFen.Meta.Util;
using Microcharts;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace TorsaFen.Meta.ViewModel.Principal.ComponentesDashBoard
{
    public class VendaMercadoriaComponenteDashBoard : IComponenteDashBoard
    {
        public decimal TicketMedioVendas { get; set; }
        public bool IsBusyVendas { get; set; }

        public bool IsNotBusyVendas => !IsBusyVendas;

        /// <summary>
        /// True once at least one fuel chart entry exists, which happens after CarregarCombustivel
        /// finds fuel rows; LimparDados makes it false again.
        /// </summary>
        public bool IsNotBusyVendasCombustivelGrafico => EntidadesVendasCombustivel.Count > 0;

        public bool ExibirTotalizadorProduto { get; set; }

        public bool ExibirTotalizadorCombustivel { get; set; }


        public decimal ValorTotalVendaProduto { get; set; }

        public decimal ValorTotalVendaCombustivel { get; set; }

        public decimal LitrosTotalVendaCombustivel { get; set; }


        /// <summary>
        /// Number formatting follows the device culture, so the separators vary; only the currency
        /// prefix is fixed.
        /// </summary>
        public string ValorTotalVendaProdutoProxy => "R$ " + ValorTotalVendaProduto.ToString("N2", CultureInfo.CurrentCulture);

        public string ValorTotalVendaCombustivelProxy => "R$ " + ValorTotalVendaCombustivel.ToString("N2", CultureInfo.CurrentCulture);

        /// <summary>
        /// Litres are shown with three decimals and a suffix with no space, e.g. 1234.5 becomes
        /// "1,234.500LTs" under an English culture.
        /// </summary>
        public string LitrosTotalVendaCombustivelProxy => LitrosTotalVendaCombustivel.ToString("N3", CultureInfo.CurrentCulture) + "LTs";

        public string ValorTicketMedio => "R$ " + TicketMedioVendas.ToString("N2", CultureInfo.CurrentCulture);



        /// <summary>
        /// Set in the finally block of CarregarDashBoardComponente as 25 units per row in the
        /// matching collection.
        /// </summary>
        public int AlturaComponenteVendaProduto { get; set; }

        public int AlturaComponenteVendaCombustivel { get; set; }



        public PointChart GraficoVendasCombustivel { get; set; }


        public ObservableCollection<VendaMercadoriaDTO> VendasProduto { get; set; }

        public ObservableCollection<VendaMercadoriaDTO> VendasCombustivel { get; set; }

        /// <summary>
        /// Chart points, one per fuel, in the same order and colour as VendasCombustivel.
        /// </summary>
        public ObservableCollection<Entry> EntidadesVendasCombustivel { get; set; }

        public IUsuario Usuario { get; set; }

        /// <summary>
        /// The collections are created here, and the other methods assume they are not null.
        /// </summary>
        public VendaMercadoriaComponenteDashBoard(IUsuario usuario)
        {
            InicializaComponentes(usuario);
        }

        /// <summary>
        /// Resets the accumulated totals and rows on the UI thread; the chart object and the height
        /// values keep what they had.
        /// </summary>
        public void LimparDados() {

            Xamarin.Forms.Device.BeginInvokeOnMainThread(() => {
                ValorTotalVendaProduto = 0;
                ValorTotalVendaCombustivel = 0;
                LitrosTotalVendaCombustivel = 0;
                TicketMedioVendas = 0;
                VendasCombustivel.Clear();
                VendasProduto.Clear();
                EntidadesVendasCombustivel.Clear();
            });            
        }

        public async Task CarregarDashBoardComponente(HomeViewModel viewModelPai, DateTime dataInicio, DateTime dataTermino)
        {
            try
            {
                // Hides the totals and sets busy before the request, then notifies the parent so
                // the view can show the loading state.
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() => {
                    IsBusyVendas = true;
                    ExibirTotalizadorProduto = false;
                    ExibirTotalizadorCombustivel = false;
                    AtualizarVisualizacao(viewModelPai);
                });

                 // The request is filtered by the company of the current user.
                 IList<VendaMercadoriaDTO> lista =  await FactoryClienteRest.Instancia.RelatoriosVenda.ObterVendaMercadoriaDashboard(dataInicio, dataTermino, Usuario.Empresa.IdEmpresa);

                Xamarin.Forms.Device.BeginInvokeOnMainThread(() => {
                    // A null or empty result gets one blank product row and one gray fuel row, so
                    // each list still shows a line.
                    if (lista != null && lista.Count() > 0)
                    {
                        CarregarProdutos(lista);

                        CarregarCombustivel(lista);

                        CarregarTicketMedio(lista);
                    }
                    else
                    {
                        TicketMedioVendas = 0;
                        VendasProduto.Add(new VendaMercadoriaDTO());
                        VendasCombustivel.Add(new VendaMercadoriaDTO() { Cor = "Gray" });
                    }
                });
            }
            catch (Exception e)
            {
                // A failed request gets the same placeholders as an empty result, and the
                // exception itself is not used.
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() => {
                    TicketMedioVendas = 0;
                    VendasProduto.Add(new VendaMercadoriaDTO());
                    VendasCombustivel.Add(new VendaMercadoriaDTO() { Cor = "Gray" });
                });
            }
            finally
            {
                // Runs in every case. Each row takes 25 units, e.g. three products plus DEMAIS
                // PRODUTOS give 100. A totalizer is shown only when its total is positive.
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() => {
                    AlturaComponenteVendaProduto = 25 * VendasProduto.Count;
                    AlturaComponenteVendaCombustivel = 25 * VendasCombustivel.Count;

                    if (ValorTotalVendaCombustivel > 0)
                    {
                        ExibirTotalizadorCombustivel = true;
                    }

                    if (ValorTotalVendaProduto > 0)
                    {
                        ExibirTotalizadorProduto = true;
                    }

                    IsBusyVendas = false;
                    AtualizarVisualizacao(viewModelPai);
                });
            }
        }

        /// <summary>
        /// Groups product-type rows by merchandise, summing the value and keeping the first row's
        /// description.
        /// </summary>
        private void CarregarProdutos(IList<VendaMercadoriaDTO> lista)
        {
            IList<VendaMercadoriaDTO> listaagrupada =
            lista.Where(x => ETipoMercadoria.Produto.Equals(x.TipoMercadoria) ||
             ETipoMercadoria.Composto.Equals(x.TipoMercadoria) ||
             ETipoMercadoria.ComboKit.Equals(x.TipoMercadoria) ||
             ETipoMercadoria.Pizza.Equals(x.TipoMercadoria) ||
             ETipoMercadoria.ProdutoGrade.Equals(x.TipoMercadoria))
            .GroupBy(x => x.IdMercadoria).
                 Select(x => new VendaMercadoriaDTO
                 {
                     Valor = x.Sum(y => y.Valor),
                     Descricao = x.FirstOrDefault().Descricao
                 }).ToList();


            if (listaagrupada.Count > 0)
            {
                VendaMercadoriaDTO demaisProdutos = new VendaMercadoriaDTO() { Posicao = 4, Descricao = "DEMAIS PRODUTOS", Valor = 0 };

                int contador = 0;
                // Sorted by value in descending order, the first three keep positions 1 to 3 and
                // the rest fold into DEMAIS PRODUTOS at position 4. For example, 50, 30, 20, 10
                // and 5 give three rows plus a remainder of 15, and ValorTotalVendaProduto becomes
                // 115.
                foreach (var item in listaagrupada.OrderByDescending(x=>x.Valor))
                {
                    contador++;

                    if (contador > 3)
                    {
                        demaisProdutos.Valor += item.Valor;
                    }
                    else {
                        ValorTotalVendaProduto += item.Valor.GetValueOrDefault();
                        item.Posicao = contador;
                        VendasProduto.Add(item);
                    }
                }

                
                
                // The remainder row is added only when the items beyond the top three sum to more
                // than zero.
                if (demaisProdutos.Valor > 0)
                {
                    VendasProduto.Add(demaisProdutos);
                    ValorTotalVendaProduto += demaisProdutos.Valor.GetValueOrDefault();
                }
            }
            else
            {
                // No product rows gives a single blank row in the list.
                VendasProduto.Add(new VendaMercadoriaDTO());
            }
           
        }

        /// <summary>
        /// Groups fuel rows by merchandise, summing both value and quantity.
        /// </summary>
        private void CarregarCombustivel(IList<VendaMercadoriaDTO> lista)
        {
            IList<VendaMercadoriaDTO> listaagrupada =
          lista.Where(x => ETipoMercadoria.Combustivel.Equals(x.TipoMercadoria))
          .GroupBy(x => x.IdMercadoria).
               Select(x => new VendaMercadoriaDTO
               {
                   Valor = x.Sum(y => y.Valor),
                   Quantidade = x.Sum(y => y.Quantidade),
                   Descricao = x.FirstOrDefault().Descricao
               }).ToList();


            if (listaagrupada.Count > 0)
            {
                int contador = 0;
                // Fuels are ordered by quantity, not by value. contador gives each fuel the next
                // colour from Util.ObterCor, and that string must be one SKColor.Parse accepts,
                // because the same value drives both the list and the chart.
                foreach (var item in listaagrupada.OrderByDescending(x => x.Quantidade))
                {
                    item.Cor = Util.Util.ObterCor(contador);

                    VendasCombustivel.Add(item);


                    // Each chart point holds the fuel's value, and its label is cut to ten
                    // characters.
                    EntidadesVendasCombustivel.Add(
                        new Entry((float)item.Valor)
                        {
                            Color = SKColor.Parse(item.Cor),
                            Label = item.Descricao.Length > 10 ? item.Descricao.Substring(0, 10) : item.Descricao
                        });

                    ValorTotalVendaCombustivel += item.Valor.GetValueOrDefault();
                    LitrosTotalVendaCombustivel += item.Quantidade.GetValueOrDefault();

                    contador++;
                }
                // The chart is built only when there are fuel rows; otherwise any previous chart
                // stays in place.
                GraficoVendasCombustivel = new PointChart
                {
                    LabelTextSize = 25,
                    Entries = EntidadesVendasCombustivel,
                    PointMode = PointMode.Circle,
                    
                };
            }
            else
            {
                VendasCombustivel.Add(new VendaMercadoriaDTO() { Cor = "Gray" });
            }
        }

        /// <summary>
        /// The average ticket is the total value of products and fuel divided by the number of
        /// distinct product documents plus the fuel fuelling counts. For example, 1,000 over 4
        /// documents and 6 fuellings gives 100. The method needs a non-empty list, which the caller
        /// ensures.
        /// </summary>
        private void CarregarTicketMedio(IList<VendaMercadoriaDTO> lista)
        {
            IList<VendaMercadoriaDTO> listaMercadoria =
          lista.Where(x => ETipoMercadoria.Produto.Equals(x.TipoMercadoria) ||
             ETipoMercadoria.Composto.Equals(x.TipoMercadoria) ||
             ETipoMercadoria.ComboKit.Equals(x.TipoMercadoria) ||
             ETipoMercadoria.Pizza.Equals(x.TipoMercadoria) ||
             ETipoMercadoria.ProdutoGrade.Equals(x.TipoMercadoria)).ToList();

            IList<VendaMercadoriaDTO> listaCombustivel =
          lista.Where(x => ETipoMercadoria.Combustivel.Equals(x.TipoMercadoria)).ToList();

            decimal totalVenda = listaMercadoria.Sum(x => x.Valor.GetValueOrDefault()) + listaCombustivel.Sum(x => x.Valor.GetValueOrDefault());

           

            // Only the first row's document id decides this; when it is not positive,
            // TicketMedioVendas keeps its current value.
            if (lista.FirstOrDefault().IdDocumento > 0)
            {
               int totalAbastecimentos =
                  listaMercadoria.GroupBy(x => x.IdDocumento).Count() +
                  listaCombustivel.Sum(x => x.QuantidadeAbastecimentos.GetValueOrDefault());

                // A zero divisor yields 0 instead of a division error.
                TicketMedioVendas = totalAbastecimentos > 0 ? totalVenda / totalAbastecimentos : 0;
            }
           
        }

        private void AtualizarVisualizacao(HomeViewModel viewModelPai)
        {
            // Raises only the parent's ComponenteVendaCombustivel change; the properties here
            // raise none of their own.
            viewModelPai.OnPropertyChanged("ComponenteVendaCombustivel");
        }

        private void InicializaComponentes(IUsuario usuario)
        {
            Usuario = usuario;
            EntidadesVendasCombustivel = new ObservableCollection<Entry>();
            VendasCombustivel = new ObservableCollection<VendaMercadoriaDTO>();
            VendasProduto = new ObservableCollection<VendaMercadoriaDTO>();
        }
    }
}
