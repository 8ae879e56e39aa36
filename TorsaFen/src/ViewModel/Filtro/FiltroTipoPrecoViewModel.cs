/*
 * View model for picking a price type. The constructor only creates the empty list and the
 * command, so a caller must run CarregarTiposPreco with a company and a fuel to fill TiposPreco
 * from the REST client. Picking an entry through ComandoSelecionarTipoPreco hands it to the view
 * model returned by VoltarAnteriorRetornandoViewModel, cast to AlterarPrecosCombustiveisViewModel.
 */
using System;
using System.Collections.ObjectModel;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Cliente;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Filtro
{
    public class FiltroTipoPrecoViewModel : AViewModel
    {
        public Command<TipoPreco> ComandoSelecionarTipoPreco { get; }

        private ObservableCollection<TipoPreco> tiposPreco;

        public ObservableCollection<TipoPreco> TiposPreco
        {
            get { return tiposPreco; }
            set { tiposPreco = value; }
        }
        public FiltroTipoPrecoViewModel() : base(typeof(View.Filtro.SelecaoTipoPrecoPage))
        {
            tiposPreco = new ObservableCollection<TipoPreco>();
            ComandoSelecionarTipoPreco = new Command<TipoPreco>(EventoSelecionarTipoPreco);
        }


        /// <summary>
        /// Clearing first makes a repeat call replace the list instead of appending to it. The ids
        /// of empresa and combustivel are read for the request, so a null argument ends in the
        /// catch. Callers cannot await this async void method, so TiposPreco fills only after the
        /// request completes.
        /// </summary>
        public async void CarregarTiposPreco(IEmpresa empresa, Combustivel combustivel)
        {
            try
            {
                TiposPreco.Clear();

                foreach (var item in await FactoryClienteRest.Instancia.TipoPreco.ObterTodosTiposPrecoMercadoriaPorEmpresa(empresa.IdEmpresa, combustivel.IdCombustivelVersoes))
                {
                    TiposPreco.Add(item);
                }

                OnPropertyChanged(nameof(TiposPreco));
            }
            catch (Exception ex)
            {
                string mensagemErro = "Ocorreu um erro ao carregar os tipos de preço. Por favor, entre em contato com o Suporte da Exemplar Sistemas.\n" +
                    $"Motivo: {ex.Message}";
                await MostrarMensagemErroEVoltarTelaAnterior(mensagemErro);
            }
        }

        private async void EventoSelecionarTipoPreco(TipoPreco tipoPreco)
        {
            try
            {
                if (tipoPreco != null)
                {
                    // The returned view model must be an AlterarPrecosCombustiveisViewModel; any
                    // other type makes the cast throw, which lands in the catch below.
                    var viewModelAnterior = await VoltarAnteriorRetornandoViewModel();
                    if (viewModelAnterior != null)
                        ((TorsaFen.Meta.ViewModel.Posto.AlterarPrecosCombustiveisViewModel)viewModelAnterior).CarregarTipoPrecoSelecionado(tipoPreco);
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
