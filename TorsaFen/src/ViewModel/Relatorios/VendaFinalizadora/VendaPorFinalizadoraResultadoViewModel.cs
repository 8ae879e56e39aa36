/*
 * Builds a donut chart, a sorted list and a total from the rows handed over by the filter screen.
 * The change entry is folded into the cash-receipt entry and dropped from the chart and list. Each
 * other entry gets a percentage of the positive total. Picking an entry opens its details with the
 * same date range.
 */
using TorsaFen.Meta.Modelo.Enumerable;
using TorsaFen.Meta.View.Relatorios.VendaFinalizadora;
using Microcharts;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Relatorios.VendaFinalizadora
{
    public class VendaPorFinalizadoraResultadoViewModel : AViewModel
    {
        private Chart grafico;

        private DateTime Inicio { get; set; }

        private DateTime Termino { get; set; }

        private ObservableCollection<Microcharts.Entry> entidades;

        /// <summary>
        /// True from construction until the finally block in CarregarVendasPorFinalizadora clears
        /// it.
        /// </summary>
        public bool Carregando { get; set; }

        public string TotalValorProxy
        {
            // Uses N2 in the current culture, so 1234.5 becomes "R$ 1.234,50" under a pt-BR
            // culture.
            get { return "R$ " + TotalValor.ToString("N2", CultureInfo.CurrentCulture); }
        }

        public decimal TotalValor { get; set; }

        public Chart Grafico
        {
            get { return grafico; }
            set { grafico = value; }
        }

        public ObservableCollection<Microcharts.Entry> Entidades
        {
            get { return entidades; }
            set { entidades = value; }
        }

        public Command<Modelo.VendaPorFinalizadora> ComandoSelecionarFinalizadora { get; set; }

        private ObservableCollection<Modelo.VendaPorFinalizadora> vendasPorFinalizadora;

        public ObservableCollection<Modelo.VendaPorFinalizadora> VendasPorFinalizadora
        {
            get { return vendasPorFinalizadora; }
            set { vendasPorFinalizadora = value; }
        }

        public VendaPorFinalizadoraResultadoViewModel(params object[] parametros) : base(typeof(VendaPorFinalizadoraResultadoPage))
        {
            Carregando = true;
            Entidades = new ObservableCollection<Microcharts.Entry>();
            VendasPorFinalizadora = new ObservableCollection<Modelo.VendaPorFinalizadora>();

            // The `as` cast yields null for anything that isn't a list, and the loader treats null
            // as empty. The date casts throw if the array is too short or holds other types.
            IList<Modelo.VendaPorFinalizadora> lista = parametros[0] as IList<Modelo.VendaPorFinalizadora>;
            Inicio = (DateTime)parametros[1];
            Termino = (DateTime)parametros[2];

            // On the success path the loader has no await, so Entidades is filled before the chart
            // below is built on the same collection.
            CarregarVendasPorFinalizadora(lista);

            Grafico = new DonutChart()
            {
                Entries = Entidades,
                LabelTextSize = 30
            };

            ComandoSelecionarFinalizadora = new Command<Modelo.VendaPorFinalizadora>(EventoSelecionarFinalizadora);
        }

        public async void CarregarVendasPorFinalizadora(IList<Modelo.VendaPorFinalizadora> lista)
        {
            try
            {
                if (lista != null && lista.Count > 0)
                {
                    // Only positive totals count, so rows of 100, 50 and -10 give a total of 150.
                    decimal total = lista.Where(x => x.Total > 0).Sum(x => x.Total);
                    IList<Modelo.VendaPorFinalizadora> novaLista = new List<Modelo.VendaPorFinalizadora>();

                    // Takes the Total of the first change entry, or null when there is none.
                    var totalTroco = lista.FirstOrDefault(x => ETipoTitulo.TrocoDinheiro.Equals(x.TipoTitulo))?.Total;

                    foreach (var item in lista)
                    {
                        if (!ETipoTitulo.TrocoDinheiro.Equals(item.TipoTitulo))
                        {
                            if (ETipoTitulo.RecebimentoDinheiro.Equals(item.TipoTitulo))
                            {
                                // Adds the change total to the cash-receipt entry. With a change
                                // total of -10, a receipt of 100 becomes 90.
                                item.Total += totalTroco ?? 0;
                            }

                            // The adjusted Total is divided by the total computed earlier, so 90
                            // of 150 gives 60. If no total is positive, the division by zero
                            // throws and the catch below handles it.
                            item.Porcentagem = (float)((item.Total * 100) / total);

                            // SKColor.Parse throws on a string it can't parse, which also ends in
                            // the catch below.
                            Entidades.Add(new Microcharts.Entry(item.Porcentagem)
                            {
                                Color = SKColor.Parse(item.CorTipoPrecoProxy),
                                ValueLabel = item.PorcentagemProxy,
                                TextColor = SKColor.Parse("#000000")
                            });

                            novaLista.Add(item);
                        }
                    }

                    // The list shows the largest share first; the chart keeps the original order.
                    foreach (var finalizadora in novaLista.OrderByDescending(x => x.Porcentagem))
                    {
                        VendasPorFinalizadora.Add(finalizadora);
                    }

                    // Sums the adjusted totals of the kept entries only.
                    TotalValor = VendasPorFinalizadora.Sum(x => x.Total);

                    OnPropertyChanged("Grafico");
                    OnPropertyChanged("VendasPorFinalizadora");
                }
                else
                {
                    // With no data, the user is alerted and sent back to the filter screen.
                    await Application.Current.MainPage.DisplayAlert("TalleVex", "Não existem dados para o filtro informado.", "ENTENDI");
                    await VoltarAnterior();
                }
            }
            catch (Exception erro)
            {
                await MostrarMensagemErroEVoltarTelaAnterior(erro);
            }
            finally
            {
                // Runs on every path, so the loading indicator always ends.
                Carregando = false;
                OnPropertyChanged("Carregando");
            }
        }

        private async void EventoSelecionarFinalizadora(Modelo.VendaPorFinalizadora finalizadora)
        {
            try
            {
                // Passes the chosen entry together with the dates received from the filter screen.
                await Navegar(typeof(VendaPorFinalizadoraDetalhesViewModel), finalizadora, Inicio, Termino);
            }
            catch (Exception erro)
            {
                string mensagemErro = "Ocorreu um erro ao selecionar uma finalizadora. Por favor, entre em contato com o Suporte da Nortec Sistemas.\n" +
                    "Motivo: " + erro.Message;

                await MostrarMensagemErroEVoltarTelaAnterior(mensagemErro);
            }
        }
    }
}
