/*
 * Fetches sales grouped by payment method for the given dates and company, adds each row to
 * VendasPorFinalizadora and adds its Total to a running grand total. A placeholder row with zero
 * quantity and total is added when the result is null or empty, or when the call throws. The
 * finally block sets the height from the row count and shows the total line only when the total is
 * positive. It then clears the busy flag and notifies the parent. LimparDados is what resets both
 * the list and the total before a new load.
 */
using Microcharts;
using Microcharts.Forms;
using TorsaFen.Meta.Cliente;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Modelo.Enumerable;
using SkiaSharp;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Principal.ComponentesDashBoard
{
    /// <summary>
    /// Dashboard panel listing sales per payment method for a date range, with a grand total. A
    /// placeholder row appears when there is no data or the load fails.
    /// </summary>
    public class VendaFinalizadoraComponenteDashBoard : IComponenteDashBoard
    {
        public IUsuario Usuario { get; set; }
        public bool IsBusyVendaFinalizadora { get; set; }
        public bool IsNotBusyVendaFinalizadora { get { return !IsBusyVendaFinalizadora; } }
        public int AlturaComponenteFinalizadora { get; set; }
        public ObservableCollection<VendaPorFinalizadora> VendasPorFinalizadora { get; set; }
        public decimal ValorTotalVendaFinalizadora { get; set; }
        public bool ExibirTotalizadorFinalizadora { get; set; }
        /// <summary>
        /// Formats the grand total with a fixed prefix and the current culture's N2 format. For
        /// example, 1234.5 gives "R$ 1.234,50" under pt-BR.
        /// </summary>
        public string ValorTotalVendaFinalizadoraProxy { get { return "R$ " + ValorTotalVendaFinalizadora.ToString("N2", CultureInfo.CurrentCulture); } }

        public VendaFinalizadoraComponenteDashBoard(IUsuario usuario)
        {
            InicializaComponentes(usuario);
        }

        public async Task CarregarDashBoardComponente(HomeViewModel viewModelPai, DateTime dataInicio, DateTime dataTermino)
        {
            try
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsBusyVendaFinalizadora = true;
                    // The total stays hidden until the finally block decides, from the accumulated
                    // value, whether to show it.
                    ExibirTotalizadorFinalizadora = false;
                    AtualizarVisualizacao(viewModelPai);
                });

                // A null Usuario or Empresa throws here, so the catch block adds the placeholder
                // row.
                var consulta = await FactoryClienteRest.Instancia.RelatoriosVenda.ObterVendasPorFinalizadoras(dataInicio, dataTermino, Usuario.Empresa.IdEmpresa);


                Device.BeginInvokeOnMainThread(() =>
                {
                    if (consulta != null && consulta.Count > 0)
                    {

                        foreach (var venda in consulta)
                        {
                            VendasPorFinalizadora.Add(venda);
                            // This adds onto the current value. Only LimparDados sets it back to
                            // zero.
                            ValorTotalVendaFinalizadora += venda.Total;
                        }

                        // This return leaves only the posted lambda, which skips the placeholder
                        // row. The finally block is a separate post and still runs.
                        return;
                    }

                    // The placeholder has Total 0, so it adds nothing to the grand total, and the
                    // total line stays hidden.
                    VendasPorFinalizadora.Add(new VendaPorFinalizadora() { Quantidade = 0, Total = 0, TipoTitulo = ETipoTitulo.Todos });

                });

            }
            catch (Exception)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // When the call throws, the placeholder is the only row this load adds.
                    VendasPorFinalizadora.Add(new VendaPorFinalizadora() { Quantidade = 0, Total = 0, TipoTitulo = ETipoTitulo.Todos });
                });
            }
            finally
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Each row gets 25 units of height.
                    AlturaComponenteFinalizadora = 25 * VendasPorFinalizadora.Count;

                    // The total is shown only when positive, so a placeholder-only list never
                    // shows it.
                    if (ValorTotalVendaFinalizadora > 0)
                    {
                        ExibirTotalizadorFinalizadora = true;
                    }

                    IsBusyVendaFinalizadora = false;
                    AtualizarVisualizacao(viewModelPai);
                });
            }
        }

        /// <summary>
        /// ExibirTotalizadorFinalizadora is not touched here, because the next load hides it at its
        /// start. AlturaComponenteFinalizadora keeps its old value until the next load.
        /// </summary>
        public void LimparDados()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                ValorTotalVendaFinalizadora = 0;
                VendasPorFinalizadora.Clear();
            });
        }

        private void AtualizarVisualizacao(HomeViewModel viewModelPai)
        {
            viewModelPai.OnPropertyChanged("ComponenteVendaFinalizadora");
        }

        /// <summary>
        /// Only the constructor calls this, so the same collection instance stays bound across
        /// every load and clear.
        /// </summary>
        void InicializaComponentes(IUsuario usuario)
        {
            Usuario = usuario;
            VendasPorFinalizadora = new ObservableCollection<VendaPorFinalizadora>();
        }
    }
}
