/*
 * View model for picking a cost type. The constructor fills TiposCusto with a fixed list of seven
 * entries. Choosing one through ComandoSelecionarTipoCusto calls VoltarAnteriorRetornandoViewModel
 * and hands the choice to the returned view model, cast to VendaDeMercadoriaFiltroViewModel. A
 * failure in either step goes to MostrarMensagemErroEVoltarTelaAnterior.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using TorsaFen.Meta.Modelo;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Filtro
{
    public class FiltroTipoCustoViewModel : AViewModel
    {
        public Command<TipoCusto> ComandoSelecionarTipoCusto { get; }

        private ObservableCollection<TipoCusto> tiposCusto;

        public ObservableCollection<TipoCusto> TiposCusto
        {
            get { return tiposCusto; }
            set { tiposCusto = value; }
        }

        /// <summary>
        /// The collection is created before CarregarTiposCusto runs, because that method clears and
        /// refills it.
        /// </summary>
        public FiltroTipoCustoViewModel() : base(typeof(View.Filtro.SelecaoTipoCustoPage))
        {
            tiposCusto = new ObservableCollection<TipoCusto>();
            ComandoSelecionarTipoCusto = new Command<TipoCusto>(EventoSelecionarTipoCusto);
            CarregarTiposCusto();
        }

        /// <summary>
        /// Nothing inside the try is awaited, so this async void method runs synchronously up to
        /// the catch, and TiposCusto is already full when the constructor returns.
        /// </summary>
        private async void CarregarTiposCusto()
        {
            try
            {
                TiposCusto.Clear();

                // IdTipoCusto runs from 0 to 6, and items are added to TiposCusto in the order
                // listed.
                var tiposCusto = new List<TipoCusto>()
                {
                    new TipoCusto() { DescricaoTipoCusto = "ÚLTIMO CUSTO", IdTipoCusto = 0 },
                    new TipoCusto() { DescricaoTipoCusto = "ÚLTIMA COMPRA", IdTipoCusto = 1 },
                    new TipoCusto() { DescricaoTipoCusto = "CUSTO MÉDIO PONDERADO", IdTipoCusto = 2 },
                    new TipoCusto() { DescricaoTipoCusto = "CUSTO MÉDIO PONDERADO CONTÁBIL", IdTipoCusto = 3 },
                    new TipoCusto() { DescricaoTipoCusto = "CUSTO VENDA PEPS (FIFO)", IdTipoCusto = 4 },
                    new TipoCusto() { DescricaoTipoCusto = "CUSTO MÉDIO PONDERADO SIMPLES", IdTipoCusto = 5 },
                    new TipoCusto() { DescricaoTipoCusto = "DRE - CMV", IdTipoCusto = 6 }
                };

                foreach (var item in tiposCusto)
                {
                    TiposCusto.Add(item);
                }

                // Raised once after the whole refill, on top of the change events the
                // ObservableCollection raises for each Add.
                OnPropertyChanged(nameof(TiposCusto));
            }
            catch (Exception ex)
            {
                string mensagemErro = "Ocorreu um erro ao carregar os tipos de custo. Por favor, entre em contato com o Suporte da Exemplar Sistemas.\n" +
                    $"Motivo: {ex.Message}";
                await MostrarMensagemErroEVoltarTelaAnterior(mensagemErro);
            }
        }

        private async void EventoSelecionarTipoCusto(TipoCusto tipoCusto)
        {
            try
            {
                // A null selection does nothing and leaves this screen as it is.
                if (tipoCusto != null)
                {
                    var viewModelAnterior = await VoltarAnteriorRetornandoViewModel();
                    // The returned view model must be a VendaDeMercadoriaFiltroViewModel; any
                    // other type makes the cast throw, which lands in the catch below.
                    if (viewModelAnterior != null)
                        ((Relatorios.VendaFinalizadora.VendaDeMercadoriaFiltroViewModel)viewModelAnterior).CarregarTipoCustoSelecionado(tipoCusto);
                }
            }
            catch (Exception ex)
            {
                string mensagemErro = "Ocorreu um erro ao selecionar o tipo de preço. Por favor, entre em contato com o Suporte da Exemplar Sistemas.\n" +
                    $"Motivo: {ex.Message}";
                await MostrarMensagemErroEVoltarTelaAnterior(mensagemErro);
            }
        }
    }
}
