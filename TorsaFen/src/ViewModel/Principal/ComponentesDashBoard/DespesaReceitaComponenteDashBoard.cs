/*
 * Builds the expense/revenue panel of the dashboard from the sales report for the user's company
 * and a date range. After the REST query is awaited, the main-thread step keeps only rows of type
 * ResultadoTotalizadorGrupo and groups them by Operacao. For each group it adds a DespesaReceita
 * to DespesasReceitas and a chart Entry to EntidadesDespesaReceita, then builds the donut chart.
 * An empty, failed or non-positive result adds a single zero-valued placeholder instead. Busy
 * state and panel height reach the parent HomeViewModel through its property change for this
 * component.
 */
using Microcharts;
using Microcharts.Forms;
using TorsaFen.Meta.Cliente;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Modelo.Enumerable;
using TorsaFen.Meta.Modelo.Financeiro;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Entry = Microcharts.Entry;

namespace TorsaFen.Meta.ViewModel.Principal.ComponentesDashBoard
{
    public class DespesaReceitaComponenteDashBoard : IComponenteDashBoard
    {
        public IUsuario Usuario { get; set; }
        public int AlturaComponenteDespesaReceita { get; set; }
        public bool IsBusyDespesaReceita { get; set; }
        public bool IsNotBusyDespesaReceita { get { return !IsBusyDespesaReceita; } }
        /// <summary>
        /// True only once chart entries exist; the placeholder row adds none.
        /// </summary>
        public bool IsNotBusyDespesaReceitaGrafico { get { return EntidadesDespesaReceita.Count > 0; } }
        public DonutChart GraficoDespesaReceita { get; set; }
        public ObservableCollection<DespesaReceita> DespesasReceitas { get; set; }
        public ObservableCollection<Entry> EntidadesDespesaReceita { get; set; }

        public DespesaReceitaComponenteDashBoard(IUsuario usuario)
        {
            InicializaComponentes(usuario);
        }

        public void LimparDados()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                DespesasReceitas.Clear();
                EntidadesDespesaReceita.Clear();
            });
        }

        public async Task CarregarDashBoardComponente(HomeViewModel viewModelPai, DateTime dataInicio, DateTime dataTermino)
        {
            try
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsBusyDespesaReceita = true;
                    AtualizarVisualizacao(viewModelPai);
                });

                var consulta = await FactoryClienteRest.Instancia.RelatoriosVenda.ObterDespesasReceitas(dataInicio, dataTermino, Usuario.Empresa.IdEmpresa);

                Device.BeginInvokeOnMainThread(() =>
                {
                    if (consulta != null && consulta.Count > 0)
                    {
                        // Deferred query: Count, Sum and GroupBy below each re-run this filter
                        // over consulta.
                        var totalizadores = consulta.Where(x => x.Tipo == ETipoOperacao.ResultadoTotalizadorGrupo);

                        if(totalizadores.Count() > 0)
                        {
                            // Valor is nullable; a null sum counts as zero.
                            var somaTotal = totalizadores.Sum(x => x.Valor).GetValueOrDefault();

                            // A total of zero or less gives the placeholder, which also keeps the
                            // percentage division below off zero.
                            if(somaTotal > 0)
                            {
                                var gruposPorOperacao = totalizadores.GroupBy(x => x.Operacao);

                                foreach(var grupo in gruposPorOperacao)
                                {
                                    var valorTotal = grupo.Sum(x => x.Valor).GetValueOrDefault();
                                    var despesaReceita = new DespesaReceita() { Valor = valorTotal, Operacao = grupo.Key };

                                    DespesasReceitas.Add(despesaReceita);

                                    // The slice value is the raw group total while the label is
                                    // its share of somaTotal: groups of 300 and 100 out of 400 are
                                    // labeled 75.00% and 25.00%, with separators from the current
                                    // culture.
                                    EntidadesDespesaReceita.Add(new Entry((float)valorTotal) { Color = SKColor.Parse(despesaReceita.CorProxy), ValueLabel = ((valorTotal * 100) / somaTotal).ToString("N2") + "%" });
                                }

                                GraficoDespesaReceita = new DonutChart() { Entries = EntidadesDespesaReceita, LabelTextSize = 25, HoleRadius = 0.8f };

                                // Exits only this callback; the finally block still sets the
                                // height and clears busy.
                                return;
                            }

                            // Each no-data branch adds the same Valor 0 row, so the list shows one
                            // row instead of none.
                            DespesasReceitas.Add(new DespesaReceita() { Valor = 0 });

                            return;
                        }

                        DespesasReceitas.Add(new DespesaReceita() { Valor = 0 });

                        return;
                    }

                    DespesasReceitas.Add(new DespesaReceita() { Valor = 0 });
                });
            }
            catch (Exception)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    DespesasReceitas.Add(new DespesaReceita() { Valor = 0 });
                });

            }
            finally
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Height is 25 per row: two operations give 50, and the placeholder alone
                    // gives 25.
                    AlturaComponenteDespesaReceita = 25 * DespesasReceitas.Count;
                    IsBusyDespesaReceita = false;
                    AtualizarVisualizacao(viewModelPai);
                });
            }
        }

        private void AtualizarVisualizacao(HomeViewModel viewModelPai)
        {
            // Raises the parent's change for the property exposing this component, since these
            // auto-properties raise none themselves.
            viewModelPai.OnPropertyChanged("ComponenteDespesaReceita");
        }

        void InicializaComponentes(IUsuario usuario)
        {
            Usuario = usuario;
            DespesasReceitas = new ObservableCollection<DespesaReceita>();
            EntidadesDespesaReceita = new ObservableCollection<Entry>();
        }


    }
}
