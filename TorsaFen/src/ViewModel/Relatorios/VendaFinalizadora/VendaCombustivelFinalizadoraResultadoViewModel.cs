/*
 * Summarizes fuel sales by payment type (TipoFinalizadora) for a list and period received as
 * navigation parameters, and feeds both a donut chart and a list. The constructor first runs
 * CarregarVendasCombustivel, which adds one chart entry per payment type to Entidades and adds the
 * sorted rows to VendasCombustivel. It then builds the DonutChart over that same Entidades
 * collection. Chart entries keep the order in which the types first appear, while the list is
 * ordered by descending share.
 */
using TorsaFen.Meta.Modelo.Enumeradores;
using TorsaFen.Meta.Modelo.Relatorios;
using TorsaFen.Meta.Utilitarios.Extensions;
using TorsaFen.Meta.View.Relatorios.VendaCombustivel;
using Microcharts;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Relatorios.VendaFinalizadora
{
    /// <summary>
    /// View model da tela da VendaDeCombustivelFinalizadoraResultadoPage
    /// </summary>
	public class VendaCombustivelFinalizadoraResultadoViewModel : AViewModel
    {
        private DateTime Inicio { get; set; }
        private DateTime Termino { get; set; }
        public bool Carregando { get; set; }
        /// <summary>
        /// Backing field with a non-notifying setter; the load raises the change for Grafico
        /// explicitly.
        /// </summary>
        private Chart grafico;
        public Chart Grafico { get { return grafico; } set { grafico = value; } }
        /// <summary>
        /// One chart entry per payment type, shared by reference as the DonutChart's Entries.
        /// </summary>
        public ObservableCollection<Microcharts.Entry> Entidades { get; set; }
        public ObservableCollection<VendaCombustivelDTO> VendasCombustivel { get; set; }
        public Command<VendaCombustivelDTO> ComandoSelecionarCombustivel { get; set; }

        /// <summary>
        /// Construtor
        /// </summary>
        /// <param name="parametros"></param>
        public VendaCombustivelFinalizadoraResultadoViewModel(params Object[] parametros) : base(typeof(VendaDeCombustivelFinalizadoraResultadoPage))
        {
            Carregando = true;
            Entidades = new ObservableCollection<Microcharts.Entry>();
            VendasCombustivel = new ObservableCollection<VendaCombustivelDTO>();
            // Positional parameters: [0] the list, [1] the start and [2] the end. A list of
            // another type becomes null and leads to the no-data alert; the DateTime casts throw
            // on missing or mistyped slots.
            IList<VendaCombustivelDTO> lista = parametros[0] as IList<VendaCombustivelDTO>;
            Inicio = (DateTime)parametros[1];
            Termino = (DateTime)parametros[2];
            CarregarVendasCombustivel(lista);
            // Created after the load, so Entries points at the Entidades collection that the load
            // has already filled for a non-empty list; labels use size 22.
            Grafico = new DonutChart
            {
                Entries = Entidades,
                LabelTextSize = 22,
            };
            ComandoSelecionarCombustivel = new Command<VendaCombustivelDTO>(EventoSelecionarCombustivel);
        }

        /// <summary>
        /// Método para carregar a lista de finaliadoras para tela
        /// </summary>
        /// <param name="lista"></param>
        public async void CarregarVendasCombustivel(IList<VendaCombustivelDTO> lista)
        {
            int valorPorcentagem = 100;

            try
            {
                if (lista != null && lista.Count > 0)
                {
                    // The percentage base sums only positive sale values, so negative rows do not
                    // shrink it.
                    decimal totalCalculo = lista.Where(x => x.ValorTotalVenda > 0).Sum(x => x.ValorTotalVenda.GetValueOrDefault());
                    IList<VendaCombustivelDTO> listaProcessada = new List<VendaCombustivelDTO>();

                    // One group per TipoFinalizadora value; the key is the type itself, and
                    // GetDescription turns it into display text.
                    foreach (var grupo in lista.GroupBy(x => x.TipoFinalizadora))
                    {
                        VendaCombustivelDTO vendaCombustivelDTO = new VendaCombustivelDTO
                        {
                            TipoFinalizadora = grupo.Key,
                            DescricaoFinalizadora = grupo.Key.GetDescription(),
                            ValorTotalVenda = grupo.Sum(x => x.ValorTotalVenda),
                            VendaCaixaLitros = grupo.Sum(x => x.VendaCaixaLitros)
                        };
                        // Share in percent, e.g. types with 600, 300 and 100 out of a base of 1000
                        // give 60, 30 and 10. A zero base makes the division throw, which lands in
                        // the catch.
                        vendaCombustivelDTO.Porcentagem = (float)(vendaCombustivelDTO.ValorTotalVenda * valorPorcentagem / totalCalculo);
                        
                        // The slice size is the percentage. The colour text from
                        // CorTipoFinalizadoraProxy goes through SKColor.Parse, which throws on
                        // text that is not a colour and so ends in the catch. The label comes from
                        // PorcentagemProxy and is drawn in black.
                        Entidades.Add(new Microcharts.Entry(vendaCombustivelDTO.Porcentagem)
                        {
                            Color = SkiaSharp.SKColor.Parse(vendaCombustivelDTO.CorTipoFinalizadoraProxy),
                            ValueLabel = vendaCombustivelDTO.PorcentagemProxy,
                            TextColor = SkiaSharp.SKColor.Parse("#000000")
                        });

                        listaProcessada.Add(vendaCombustivelDTO);
                    }

                    // The list is sorted by descending share, while the chart keeps grouping
                    // order.
                    foreach (var vendaCombustivel in listaProcessada.OrderByDescending(x => x.Porcentagem))
                        VendasCombustivel.Add(vendaCombustivel);

                    // Both the chart and the list are notified because their setters do not raise
                    // changes.
                    OnPropertyChanged(nameof(Grafico));
                    OnPropertyChanged(nameof(VendasCombustivel));
                }
                else
                {
                    // A null or empty list shows a no-data alert and returns to the previous
                    // screen.
                    await Application.Current.MainPage.DisplayAlert("TalleVex", "Não existem dados para o filtro informado.", "ENTENDI");
                    await VoltarAnterior();
                }
            }
            catch (Exception e)
            {
                await MostrarMensagemErroEVoltarTelaAnterior(e);
            }
            finally
            {
                Carregando = false;
                OnPropertyChanged(nameof(Carregando));
            }
        }
        private async void EventoSelecionarCombustivel(VendaCombustivelDTO finalizadora)
        {
        }
    }
}
