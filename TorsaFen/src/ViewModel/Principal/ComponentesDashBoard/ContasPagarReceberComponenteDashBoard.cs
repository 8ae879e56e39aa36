/*
 * Loads the accounts payable/receivable report for the user's company and a date range, and turns
 * it into a grouped list plus a donut chart for a dashboard panel. CarregarDashBoardComponente
 * marks the panel busy and awaits the REST query. Then, on the main thread, it groups the rows by
 * Descricao and, inside each group, by NomeRazao, adding each group to ContasPagarReceber and a
 * matching chart Entry to EntidadesContasPagarReceber. When there is no usable data it adds one
 * empty placeholder row instead. Loading only appends to the collections, so LimparDados is what
 * empties both between loads; each state change reaches the parent HomeViewModel through its
 * property change.
 */
using Microcharts;
using Microcharts.Forms;
using TorsaFen.Meta.Cliente;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Modelo.Financeiro;
using SkiaSharp;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Entry = Microcharts.Entry;

namespace TorsaFen.Meta.ViewModel.Principal.ComponentesDashBoard
{
    public class ContasPagarReceberComponenteDashBoard : IComponenteDashBoard
    {
        public IUsuario Usuario { get; set; }
        public bool IsBusyContasPagarReceber { get; set; }
        public bool IsNotBusyContasPagarReceber { get { return !IsBusyContasPagarReceber; } }
        /// <summary>
        /// True once at least one chart entry exists, so it stays false for the placeholder row and
        /// before anything has loaded.
        /// </summary>
        public bool IsNotBusyContasPagarReceberGrafico { get { return EntidadesContasPagarReceber.Count > 0; } }
        /// <summary>
        /// List height, set after each load to 20 per row in ContasPagarReceber.
        /// </summary>
        public int AlturaComponenteContasPagarReceber { get; set; }
        public DonutChart GraficoContasPagarReceber { get; set; }
        public ObservableCollection<ContasPagarReceber> ContasPagarReceber { get; set; }
        public ObservableCollection<Entry> EntidadesContasPagarReceber { get; set; }

        public ContasPagarReceberComponenteDashBoard(IUsuario usuario)
        {
            InicializaComponentes(usuario);
        }

        public async Task CarregarDashBoardComponente(HomeViewModel viewModelPai, DateTime dataInicio, DateTime dataTermino)
        {
            try
            {
                // Bound state is changed only inside main-thread callbacks; the busy flag is
                // raised before the query so the panel shows loading while it waits.
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsBusyContasPagarReceber = true;
                    AtualizarVisualizacao(viewModelPai);
                });

                var consulta =await FactoryClienteRest.Instancia.RelatoriosFinanceiro.ObterContasPagarReceber(Usuario.Empresa.IdEmpresa, dataInicio, dataTermino, string.Empty);

                Device.BeginInvokeOnMainThread(() =>
                {
                    // A null or empty result, or any row with a blank Descricao (the grouping
                    // key), sends the whole result to the placeholder row below.
                    if(consulta != null && consulta.Count > 0 && !consulta.Any(x => string.IsNullOrWhiteSpace(x.Descricao)))
                    {
                        var totalContasPagarReceber = consulta.Sum(x => x.TotalTitulo);

                        // A zero overall total, such as rows of +100 and -100, also falls to the
                        // placeholder, so the percentage division below never divides by zero.
                        if (totalContasPagarReceber != 0)
                        {
                            // Two-level grouping: rows A/X 100, A/Y 50 and B/X 200 become A (150,
                            // partners X 100 and Y 50) and B (200, partner X 200), with each
                            // partner's raw rows kept in ListaPorParceiro.
                            var contasPagarReceber = consulta.GroupBy(x => x.Descricao).Select(x => new ContasPagarReceber()
                            {
                                Descricao = x.Key,
                                TotalTitulo = x.Sum(y => y.TotalTitulo),
                                Contas = x.GroupBy(g => g.NomeRazao).Select(y => new ContasPagarReceber()
                                {
                                    NomeRazao = y.Key,
                                    TotalTitulo = y.Sum(z => z.TotalTitulo),
                                    TotalDocumento = y.Sum(z => z.TotalDocumento),
                                    ListaPorParceiro = y.ToList()
                                }).ToList()
                            }).ToList();

                            foreach(var contas in contasPagarReceber)
                            {
                                    // Share of the overall total, for example 250 out of 1000
                                    // gives 25. It is set before Add, since the row's cell is made
                                    // at the Add and the row raises no change.
                                    contas.Porcentagem = (float)((contas.TotalTitulo * 100) / totalContasPagarReceber);
                                    ContasPagarReceber.Add(contas);
                                    // Each slice uses the percentage as its value, colored and
                                    // labeled by the group's own CorProxy and PorcentagemProxy.
                                    EntidadesContasPagarReceber.Add(new Entry(contas.Porcentagem) { Color = SKColor.Parse(contas.CorProxy), ValueLabel = contas.PorcentagemProxy });
                            }

                            // Built only on the data path; when the placeholder path runs, the
                            // previous chart object is left as it was.
                            GraficoContasPagarReceber = new DonutChart() { Entries = EntidadesContasPagarReceber, LabelTextSize = 25, HoleRadius = 0.8f };
                            // Leaves only this callback, skipping the placeholder; the finally
                            // block still runs.
                            return;
                        }
                    }

                    // Placeholder with an empty Descricao and zero total, so the list shows one
                    // row rather than none.
                    ContasPagarReceber.Add(new ContasPagarReceber() { Descricao = string.Empty, TotalTitulo = 0 });
                });
            }
            catch (Exception)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    ContasPagarReceber.Add(new ContasPagarReceber() { Descricao = string.Empty, TotalTitulo = 0 });
                });
            }
            finally
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Queued after the result callback, so the count includes the rows it added:
                    // three groups give 60, and the placeholder alone gives 20.
                    AlturaComponenteContasPagarReceber = 20 * ContasPagarReceber.Count;
                    IsBusyContasPagarReceber = false;
                    AtualizarVisualizacao(viewModelPai);
                });
            }
        }

        public void LimparDados()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                ContasPagarReceber.Clear();
                EntidadesContasPagarReceber.Clear();
            });
        }

        private void AtualizarVisualizacao(HomeViewModel viewModelPai)
        {
            // These auto-properties raise no change events themselves, so the parent raises one
            // for the property exposing this component to refresh its bindings.
            viewModelPai.OnPropertyChanged("ComponenteContasPagarReceber");
        }

        /// <summary>
        /// Creates the two collections that loading adds to and LimparDados clears; both must exist
        /// before either runs.
        /// </summary>
        void InicializaComponentes(IUsuario usuario)
        {
            Usuario = usuario;
            ContasPagarReceber = new ObservableCollection<ContasPagarReceber>();
            EntidadesContasPagarReceber = new ObservableCollection<Entry>();
        }
    }
}
