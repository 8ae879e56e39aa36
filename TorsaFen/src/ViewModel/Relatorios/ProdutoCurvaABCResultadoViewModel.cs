/*
 * Builds the product ABC curve. Rows are ranked by sales value or by quantity, and each gets its
 * share of that column's grand total, its running share and a band letter. The rows are then
 * appended to VendaCurvaABC for the result page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Xamarin.Forms;

using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Cliente;
using TorsaFen.Meta.View.Relatorios;

namespace TorsaFen.Meta.ViewModel.Relatorios
{
    public class ProdutoCurvaABCResultadoViewModel : AViewModel
    {
        private ObservableCollection<ProdutoCurvaABC> vendaCurvaABC;

        public ObservableCollection<ProdutoCurvaABC> VendaCurvaABC { get => vendaCurvaABC; set => vendaCurvaABC = value; }

        public ProdutoCurvaABCResultadoViewModel() : base(typeof(ProdutoCurvaABCResultadoPage))
        {
            VendaCurvaABC = new ObservableCollection<ProdutoCurvaABC>();
        }

        /// <summary>
        /// tipoRanqueamento selects the column: null, blank or exactly TOTAL ranks by Total, and
        /// any other text ranks by Quantidade. The two branches are otherwise the same and write
        /// onto the rows passed in.
        /// </summary>
        public async void BuscarVendas(IList<ProdutoCurvaABC> vendasFiltradas, string tipoRanqueamento)
        {
            try
            {
                if (vendasFiltradas != null && vendasFiltradas.Count > 0)
                {
                    decimal percentualAnterior = 0;

                    if (string.IsNullOrWhiteSpace(tipoRanqueamento) || tipoRanqueamento == "TOTAL")
                    {
                        decimal somaTotal = vendasFiltradas.Sum(s => s.Total);

                        foreach (var venda in vendasFiltradas.OrderByDescending(o => o.Total))
                        {
                            // A grand total of zero makes this division throw, and the catch then
                            // shows the error and returns a page. The same holds for quantities in
                            // the other branch.
                            venda.PercentualVenda = (venda.Total / somaTotal) * 100;
                            percentualAnterior += venda.PercentualVenda;
                            venda.PercentualAcumulado = percentualAnterior;

                            // A while the running share is at most 80 or the row alone holds 80 or
                            // more; B while the running share is at most 95 or the row holds at
                            // least 15; C otherwise. Example: 40, 35, 15, 10 give running shares
                            // 40, 75, 90, 100, so A, A, B, C.
                            if (percentualAnterior <= 80 || venda.PercentualVenda >= 80)
                            {
                                venda.Faixa = "A";
                            }
                            else if (percentualAnterior <= 95 || venda.PercentualVenda >= 15)
                            {
                                venda.Faixa = "B";
                            }
                            else
                            {
                                venda.Faixa = "C";
                            }

                            VendaCurvaABC.Add(venda);
                        }
                    }
                    else
                    {
                        decimal somaTotal = vendasFiltradas.Sum(s => s.Quantidade);

                        // Example by quantity: 6, 3, 1 units give shares 60, 30, 10 and running
                        // shares 60, 90, 100, so A, B, C.
                        foreach (var venda in vendasFiltradas.OrderByDescending(o => o.Quantidade))
                        {
                            venda.PercentualVenda = (venda.Quantidade / somaTotal) * 100;
                            percentualAnterior += venda.PercentualVenda;
                            venda.PercentualAcumulado = percentualAnterior;

                            if (percentualAnterior <= 80 || venda.PercentualVenda >= 80)
                            {
                                venda.Faixa = "A";
                            }
                            else if (percentualAnterior <= 95 || venda.PercentualVenda >= 15)
                            {
                                venda.Faixa = "B";
                            }
                            else
                            {
                                venda.Faixa = "C";
                            }

                            VendaCurvaABC.Add(venda);
                        }
                    }

                    OnPropertyChanged("VendaCurvaABC");
                }
                else
                {
                    // A null or empty list shows a notice and returns to the previous page.
                    await Application.Current.MainPage.DisplayAlert("TalleVex", "Não há vendas registradas no período informado.", "ENTENDI");

                    await VoltarAnterior();
                }
            }
            catch (Exception ex)
            {
                await MostrarMensagemErroEVoltarTelaAnterior(ex);
            }
        }
    }
}
