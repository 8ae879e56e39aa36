/*
 * Lists the fuels of one company and hands the tapped one back to the screen that opened this
 * list. CarregarCombustiveis must be called with the company before the list shows anything. A tap
 * runs ComandoSelecionarCombustivel, which navigates back and passes the chosen fuel on only when
 * the previous view model is AlterarPrecosCombustiveisViewModel.
 */
using TorsaFen.Meta.Cliente;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.ViewModel.Posto;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Filtro
{
    public class FiltroCombustivelViewModel : AViewModel
    {
        private ObservableCollection<Combustivel> combustiveis;
        public Command<Combustivel> ComandoSelecionarCombustivel { get; }
        public ObservableCollection<Combustivel> Combustiveis { get => combustiveis; set => combustiveis = value; }

        public FiltroCombustivelViewModel() : base(typeof(View.Filtro.SelecaoCombustivelPage))
        {
            combustiveis = new ObservableCollection<Combustivel>();
            ComandoSelecionarCombustivel = new Command<Combustivel>(EventoSelecionarCombustivel);
        }

        public async void CarregarCombustiveis(IEmpresa empresa)
        {
            try
            {
                // The collection is emptied before the await, so a reload never mixes fuels of two
                // companies, and the bound list stays the same instance.
                Combustiveis.Clear();
                foreach (Combustivel combustivel in await FactoryClienteRest.Instancia.Combustivel.ObterTodosCombustiveis(empresa.IdEmpresa)) 
                {
                    Combustiveis.Add(combustivel);
                }
                OnPropertyChanged(nameof(Combustiveis));
            }
            catch (Exception ex)
            {
                await MostrarMensagemErroEVoltarTelaAnterior(ex);
            }
        }

        private async void EventoSelecionarCombustivel(Combustivel combustivel)
        {
            try
            {
                // A null argument, as when the selection is cleared, does nothing and the screen
                // stays open.
                if(combustivel != null)
                {
                    // Navigation happens first. The fuel is handed over only if the screen
                    // returned to is the price-change one; otherwise it is dropped.
                    AViewModelBase viewModelBase = await VoltarAnteriorRetornandoViewModel();
                    if (viewModelBase != null && viewModelBase is AlterarPrecosCombustiveisViewModel)
                    {
                        ((AlterarPrecosCombustiveisViewModel)viewModelBase).CarregarCombustivelSelecionado(combustivel);
                    }
                }
            }
            catch (Exception ex)
            {
                string message = $"Ocorreu um erro ao selecionar um combustível. Por favor, entre em contato com o Suporte da Orbis Sistemas.\nMotivo: {ex.Message}";
                await MostrarMensagemErroEVoltarTelaAnterior(message);
            }
        }
    }
}
