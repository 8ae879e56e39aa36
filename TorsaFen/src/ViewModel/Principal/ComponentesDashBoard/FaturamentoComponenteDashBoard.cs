/*
 * Holds the revenue figures of the dashboard (profit margin, revenue amount and average ticket),
 * loaded for the user's company over a date range. CarregarDashBoardComponente flags the panel
 * busy, awaits the financial report query and copies its three values on the main thread; on
 * failure, LimparDados zeroes them. MargeLucro and ValorFaturamento read from the Faturamento
 * object, which the constructor creates so these getters have an object from the start.
 */
using TorsaFen.Meta.Cliente;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Modelo.Financeiro;
using System;
using System.Globalization;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Principal.ComponentesDashBoard
{
    public class FaturamentoComponenteDashBoard : IComponenteDashBoard
    {
        public decimal TicketMedioFaturamento { get; set; }
        public IUsuario Usuario { get; set; }
        public bool IsBusyFaturamento { get; set; }
        public bool IsNotBusyFaturamento { get { return !IsBusyFaturamento; } }
        public FaturamentoDashboardDTO Faturamento { get; set; }
        /// <summary>
        /// Two decimals in the current culture plus a percent suffix; for example, 12.5 shows as
        /// 12.50 % where the culture uses a dot.
        /// </summary>
        public string MargeLucro { get { return Faturamento.MargeLucro.ToString("N2", CultureInfo.CurrentCulture) + " %"; } }
        /// <summary>
        /// Amount with an R$ prefix and two decimals in the current culture.
        /// </summary>
        public string ValorFaturamento { get { return "R$ " + Faturamento.ValorFaturamento.ToString("N2", CultureInfo.CurrentCulture); } }

        public FaturamentoComponenteDashBoard(IUsuario usuario)
        {
            InicializaComponentes(usuario);
        }

        public void LimparDados()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Only the values are reset; the Faturamento object is kept so the formatting
                // properties can still read it.
                Faturamento.MargeLucro = 0;
                Faturamento.ValorFaturamento = 0;
                TicketMedioFaturamento = 0;
            });
        }

        public async Task CarregarDashBoardComponente(HomeViewModel viewModelPai, DateTime dataInicio, DateTime dataTermino)
        {
            try
            {

                Device.BeginInvokeOnMainThread(() =>
                {
                    IsBusyFaturamento = true;
                    AtualizarVisualizacao(viewModelPai);
                });

                var consulta = await FactoryClienteRest.Instancia.RelatoriosFinanceiro.ObterFaturamento(Usuario.Empresa.IdEmpresa, dataInicio, dataTermino);

                Device.BeginInvokeOnMainThread(() =>
                {
                    Faturamento.MargeLucro = consulta.MargeLucro;
                    Faturamento.ValorFaturamento = consulta.ValorFaturamento;
                    TicketMedioFaturamento = consulta.ValorTicketMedio;
                });
            }
            catch (Exception)
            {
                // A failed query leaves zeros rather than the previous period's values.
                LimparDados();
            }
            finally
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsBusyFaturamento = false;
                    AtualizarVisualizacao(viewModelPai);
                });
            }
        }

        private void AtualizarVisualizacao(HomeViewModel viewModelPai)
        {
            // Refreshes bindings through the parent's property for this component.
            viewModelPai.OnPropertyChanged("ComponenteFaturamento");
        }

        void InicializaComponentes(IUsuario usuario)
        {
            Usuario = usuario;
            Faturamento = new FaturamentoDashboardDTO();
        }
    }
}
