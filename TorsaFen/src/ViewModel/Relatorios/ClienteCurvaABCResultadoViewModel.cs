/*
 * Turns a list of per-partner sales into an ABC curve for display. Rows are ranked by Total, and
 * each row gets its share of the grand total, its running share and a band letter. The rows are
 * then appended to the bound VendaCurvaABC collection.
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
    public class ClienteCurvaABCResultadoViewModel : AViewModel
    {
        private ObservableCollection<ParceiroNegocioCurvaABC> vendaCurvaABC;

        public ObservableCollection<ParceiroNegocioCurvaABC> VendaCurvaABC { get => vendaCurvaABC; set => vendaCurvaABC = value; }

        public ClienteCurvaABCResultadoViewModel() : base(typeof(ClienteCurvaABCResultadoPage))
        {
            VendaCurvaABC = new ObservableCollection<ParceiroNegocioCurvaABC>();
        }

        /// <summary>
        /// The rows passed in are changed in place. A null list, or rows whose totals sum to zero,
        /// throws here and ends in the error message that returns to the previous page. An empty
        /// list just adds nothing.
        /// </summary>
        public async void BuscarVendas(IList<ParceiroNegocioCurvaABC> vendasFiltradas)
        {
            try
            {
                decimal percentualAnterior = 0;
                decimal somaTotal = vendasFiltradas.Sum(s => s.Total);

                foreach (var venda in vendasFiltradas.OrderByDescending(o => o.Total))
                {
                    venda.PercentualVenda = (venda.Total / somaTotal) * 100;
                    percentualAnterior += venda.PercentualVenda;
                    venda.PercentualAcumulado = percentualAnterior;

                    // Example: totals 50, 30, 15, 5 give shares 50, 30, 15, 5 and running shares
                    // 50, 80, 95, 100, so the bands are A, A, B, C. The share tests let a single
                    // large row keep A or B after the running sum passes the limit.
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

                OnPropertyChanged("VendaCurvaABC");
            }
            catch (Exception ex)
            {
                await MostrarMensagemErroEVoltarTelaAnterior(ex);
            }
        }
    }
}
