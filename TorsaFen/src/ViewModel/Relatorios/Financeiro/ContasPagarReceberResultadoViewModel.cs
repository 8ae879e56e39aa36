/*
 * Builds the summary screen for the payable/receivable search: a donut chart plus a list with one
 * row per account description. The constructor takes its input positionally, with the company at
 * index 0 and the raw result list at index 1, as sent by the filter screen. It groups the list
 * before creating the chart. Tapping a row passes that grouped description item, with its
 * per-partner breakdown, on to the details screen.
 */
using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.Cliente;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Modelo.Financeiro;
using TorsaFen.Meta.View.Relatorios.Financeiro;
using TorsaFen.Meta.ViewModel.Filtro;
using Microcharts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Relatorios.Financeiro
{
    public class ContasPagarReceberResultadoViewModel : AViewModel
    {
        #region PROPRIEDADES

        public IEmpresa Empresa { get; set; }
        public DonutChart Grafico { get; set; }
        public System.Collections.ObjectModel.ObservableCollection<Microcharts.Entry> Entidades { get; set; }
        public System.Collections.ObjectModel.ObservableCollection<ContasPagarReceber> ContasPagarReceber { get; set; }
        public Command<ContasPagarReceber> ComandoSelecionarContasPagarReceber { get; set; }

        #endregion

        #region CONSTRUTORES

        public ContasPagarReceberResultadoViewModel(params object[] parametros) : base(typeof(ContasPagarReceberResultadoPage))
        {
            this.Entidades = new System.Collections.ObjectModel.ObservableCollection<Microcharts.Entry>();
            this.ContasPagarReceber = new System.Collections.ObjectModel.ObservableCollection<ContasPagarReceber>();

            // With fewer than two parameters, indexing throws here. A wrong type gives null
            // through "as" instead.
            this.Empresa = parametros[0] as IEmpresa;


            var lista = parametros[1] as IList<ContasPagarReceber>;
            // The chart is created after loading, but it gets the same Entidades collection the
            // load just filled, so it shows those entries.
            this.CarregarContasPagarReceber(lista);
            Grafico = new DonutChart()
            {
                Entries = this.Entidades,
                LabelTextSize = 25
            };

            this.ComandoSelecionarContasPagarReceber = new Command<ContasPagarReceber>(
                execute: (contasPagarReceber) => this.EventoSelecionarContasPagarReceber(contasPagarReceber)
            );
        }

        #endregion

        #region MÉTODOS PRIVADOS

        public async void CarregarContasPagarReceber(IList<ContasPagarReceber> lista)
        {
            try
            {
                 if (lista != null && lista.Count > 0)
                    {
                    // This grand total is the denominator for every percentage below.
                    var somaContas = lista.Sum(x => x.TotalTitulo);
                    
                    // Grouping has two levels: first by Descricao, then by NomeRazao inside each
                    // description. Each partner group keeps its raw rows in ListaPorParceiro and
                    // sums TotalTitulo and TotalDocumento. For example, rows A/X 100, A/X 50 and
                    // A/Y 30 give description A with 180, split into X with 150 (two rows) and Y
                    // with 30.
                    var listaPorDescricao = lista.GroupBy(x => x.Descricao)
                                          .Select(x => new ContasPagarReceber()
                                          {
                                              Descricao = x.Key,
                                              TotalTitulo = x.Sum(y => y.TotalTitulo),
                                              Contas = x.GroupBy(g => g.NomeRazao)
                                              .Select(y => new ContasPagarReceber()
                                              {
                                                  NomeRazao = y.Key,
                                                  TotalTitulo = y.Sum(z => z.TotalTitulo),
                                                  TotalDocumento = y.Sum(z => z.TotalDocumento),
                                                  ListaPorParceiro = y.ToList()
                                              }).ToList()


                                          }).ToList();

                    foreach (var conta in listaPorDescricao)
                    {
                        // Each description's share of the grand total is stored on the item
                        // itself. For example, totals of 300 and 100 out of 400 give 75 and 25.
                        conta.Porcentagem = (float)(conta.TotalTitulo * 100 / somaContas);
                        // The slice color comes from the item's CorProxy string, and its value
                        // label comes from PorcentagemProxy. Both are read after Porcentagem is
                        // set, so they see the computed share.
                        this.Entidades.Add(new Microcharts.Entry(conta.Porcentagem)
                        {
                            Color = SkiaSharp.SKColor.Parse(conta.CorProxy),
                            ValueLabel = conta.PorcentagemProxy,
                            TextColor = SkiaSharp.SKColor.Parse("#000000"),
                            Label = conta.Descricao
                        });

                        this.ContasPagarReceber.Add(conta);
                    }


                    OnPropertyChanged(nameof(Grafico));
                    OnPropertyChanged(nameof(ContasPagarReceber));
                    return;
                }

                // An empty or null list shows an alert and goes back a screen, so the summary is
                // never left blank.
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("TalleVex", "Não existem dados para o filtro informado.", "ENTENDI");
                await this.VoltarAnterior();
            }
            catch (Exception e)
            {
                await MostrarMensagemErroEVoltarTelaAnterior(e);
            }
        }

        #endregion

        #region EVENTOS

        private async void EventoSelecionarContasPagarReceber(ContasPagarReceber contasPagarReceber)
        {
            try
            {
                // The details screen receives the description-level item built above, not a raw
                // row. If the cast gives null, the call below throws and shows the error message.
                var vm = await this.Navegar(typeof(ContasPagarReceberDetalhesResultadoViewModel)) as ContasPagarReceberDetalhesResultadoViewModel;
                vm.CarregarContasPegarReceber(this.Empresa, contasPagarReceber);
            }
            catch (Exception e)
            {
                string msg = $"Ocorreu um erro ao selecionar uma conta. Por favor, entre em contato com o Suporte da Meta Tecnologia.\nMotivo: {e.Message}";
                await MostrarMensagemErroEVoltarTelaAnterior(msg);
            }
        }

        #endregion
    }
}
