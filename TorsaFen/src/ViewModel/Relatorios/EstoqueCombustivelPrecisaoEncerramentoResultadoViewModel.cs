/*
 * Result screen for the fuel-stock forecast. Each stock row gets a one-entry tank chart of its
 * balance percentage. Together the rows yield formatted totals, a daily average and an estimate of
 * how many days the stock lasts.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Globalization;

using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Controls;
using TorsaFen.Meta.View.Relatorios;
using Microcharts;
using SkiaSharp;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Relatorios
{
    public class EstoqueCombustivelPrecisaoEncerramentoResultadoViewModel : AViewModel
    {
        public string TotalVendaProxy { get; set; }
        public string TotalLitrosProxy { get; set; }
        public string ProjecaoLucroProxy { get; set; }
        public string PrevisaoTerminoProxy { get; set; }
        public string MediaLitroPorDiaProxy { get; set; }
        public string EstoqueAtualProxy { get; set; }

        public ObservableCollection<EstoqueAtualDetalhe> ListaEstoqueCombustivel { get; set; }

        public EstoqueCombustivelPrecisaoEncerramentoResultadoViewModel() : base(typeof(EstoqueCombustivelPrecisaoEncerramentoResultadoPage))
        {
            ListaEstoqueCombustivel = new ObservableCollection<EstoqueAtualDetalhe>();
        }

        public async void BuscarEstoqueCombustivel(IList<EstoqueAtualDetalhe> listaEstoqueCombustivel)
        {
            try
            {
                if (listaEstoqueCombustivel != null && listaEstoqueCombustivel.Count > 0)
                {
                    foreach (var combustivel in listaEstoqueCombustivel)
                    {
                        // Each chart holds a single entry, the row's SaldoPorcentagem, in one
                        // fixed color.
                        combustivel.Grafico = new TanqueChart() { Entries = new List<Microcharts.Entry> { new Microcharts.Entry((float)(combustivel.SaldoPorcentagem)) { Color = SKColor.Parse("#058EF7") } } };

                        ListaEstoqueCombustivel.Add(combustivel);
                    }

                    decimal estoqueTotal = listaEstoqueCombustivel.Sum(x => x.EstoqueAtual);
                    // Divides the first row's TotalLitros by the day of the month (1 to 31), while
                    // the stock is summed over all rows. Example: 3,000 litres on the 10th gives
                    // 300 a day. With 4,350 in stock that is 14.5 days, which Convert.ToInt32
                    // rounds to even, giving 14.
                    decimal mediaPorDia = listaEstoqueCombustivel.First().TotalLitros / DateTime.Now.Day;
                    // A zero average skips the division and yields 0 days, which shows the
                    // no-forecast text. Any estimate that rounds to 0 does the same.
                    int totalDiasMaximos = mediaPorDia > 0 ? Convert.ToInt32(estoqueTotal / mediaPorDia) : 0;

                    // Litres, sales and profit projection are read from the first row only.
                    decimal totalLitros = listaEstoqueCombustivel.First().TotalLitros;
                    decimal totalVenda = listaEstoqueCombustivel.First().TotalVenda;
                    decimal projecaoLucro = listaEstoqueCombustivel.First().ProjecaoLucro;

                    // Litre figures use three decimals and money uses two, in the device culture.
                    // Only the sales total gets the R$ prefix.
                    EstoqueAtualProxy = estoqueTotal.ToString("N3", CultureInfo.CurrentCulture);
                    MediaLitroPorDiaProxy = mediaPorDia.ToString("N3", CultureInfo.CurrentCulture);
                    TotalLitrosProxy = totalLitros.ToString("N3", CultureInfo.CurrentCulture);
                    TotalVendaProxy = "R$" + totalVenda.ToString("N2", CultureInfo.CurrentCulture);
                    ProjecaoLucroProxy = projecaoLucro.ToString("N2", CultureInfo.CurrentCulture);
                    PrevisaoTerminoProxy = totalDiasMaximos > 0 ? "O ESTOQUE ACABA EM APROX. " + totalDiasMaximos + " DIAS" : "SEM PREVISÃO DE TÉRMINO DO ESTOQUE";

                    // The summary values are plain auto-properties, so each change is raised by
                    // hand once all are set.
                    OnPropertyChanged("TotalVendaProxy");
                    OnPropertyChanged("TotalLitrosProxy");
                    OnPropertyChanged("EstoqueAtualProxy");
                    OnPropertyChanged("ProjecaoLucroProxy");
                    OnPropertyChanged("PrevisaoTerminoProxy");
                    OnPropertyChanged("MediaLitroPorDiaProxy");
                    OnPropertyChanged("ListaEstoqueCombustivel");

                }
                else
                {
                    // An empty or null list only shows a notice and the screen stays open.
                    await Application.Current.MainPage.DisplayAlert("TalleVex", "Não há dados de estoque para a empresa e combustível selecionado.", "ENTENDI");
                }
            }
            catch (Exception ex)
            {
                await MostrarMensagemErroEVoltarTelaAnterior(ex);
            }
        }
    }
}
