/*
 * Holds the filters for the partner ABC curve report: a company, seeded from the logged-in user's
 * company, and a start and end date. The search command sends those three values to the sales
 * report REST client. When rows come back it navigates to ClienteCurvaABCResultadoViewModel and
 * hands it the list; otherwise it shows an alert. The select command opens FiltroEmpresaViewModel,
 * and CarregarEmpresaSelecionada is the public way to copy a chosen company into Empresa.
 */
using System;
using System.Windows.Input;
using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.Cliente;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.View.Relatorios;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Relatorios
{
    public class ClienteCurvaABCFiltroViewModel : AViewModel
    {
        public IEmpresa Empresa { get; set; }

        public DateTime DataInicio { get; set; }

        public DateTime DataTermino { get; set; }

        public ICommand ComandoBuscarCurvaABC { get; set; }

        public ICommand ComandoSelecionarEmpresa { get; set; }

        public ClienteCurvaABCFiltroViewModel() : base(typeof(ClienteCurvaABCFiltroPage))
        {
            Empresa = new Empresa(ArquivosSistema.Instancia.ObterUsuarioLogado().Empresa);
            ComandoLimpar = new Command(LimparCampos);
            ComandoBuscarCurvaABC = new Command(EventoBuscarCurvaABC);
            ComandoSelecionarEmpresa = new Command(EventoSelecionarEmpresa);
            CarregarCamposData();
        }

        /// <summary>
        /// Copies the id, CNPJ and description into the existing Empresa object instead of
        /// replacing it, then raises PropertyChanged for Empresa so bindings reread its fields.
        /// </summary>
        public void CarregarEmpresaSelecionada(Empresa empresa)
        {
            Empresa.IdEmpresa = empresa.IdEmpresa;
            Empresa.CNPJEmpresa = empresa.CNPJEmpresa;
            Empresa.DescricaoEmpresa = empresa.DescricaoEmpresa;

            OnPropertyChanged(nameof(Empresa));
        }

        private void LimparCampos()
        {
            // Resets the company to a fresh Empresa labelled NENHUM, so its id is whatever a
            // parameterless Empresa holds; the search only runs when that id is above zero.
            CarregarEmpresaSelecionada(new Empresa { DescricaoEmpresa = "NENHUM" });
            CarregarCamposData();
        }

        private void CarregarCamposData()
        {
            // Both dates take DateTime.Now, time of day included; the properties do not notify on
            // their own, so the two events are raised by hand.
            DataInicio = DateTime.Now;
            DataTermino = DateTime.Now;
            OnPropertyChanged(nameof(DataInicio));
            OnPropertyChanged(nameof(DataTermino));
        }

        private async void EventoBuscarCurvaABC()
        {
            try
            {
                // A company id of zero or less means none is chosen, so the request is skipped and
                // the user is asked to pick one.
                if (Empresa.IdEmpresa > 0)
                {
                    // The waiting state wraps only the REST call and is cleared before any
                    // navigation or alert.
                    AlterarStatusBotaoParaAguardando(true);
                    var vendasFiltradas = await FactoryClienteRest.Instancia.RelatoriosVenda.ObterCurvaABCParceiroNegocio(Empresa.IdEmpresa, DataInicio, DataTermino);
                    AlterarStatusBotaoParaAguardando(false);

                    // A null or empty result shows the no-sales alert instead of opening an empty
                    // result page.
                    if (vendasFiltradas != null && vendasFiltradas.Count > 0)
                    {
                        var viewModel = await Navegar(typeof(ClienteCurvaABCResultadoViewModel));
                        (viewModel as ClienteCurvaABCResultadoViewModel).BuscarVendas(vendasFiltradas);
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("TalleVex", "Não há vendas registradas no período informado.", "ENTENDI");
                    }
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Informação", "Selecione uma empresa antes de continuar.", "ENTENDI");
                }

            }
            catch (Exception e)
            {
                // Clears the waiting state here too, since an exception from the REST call skips
                // the reset that follows it.
                AlterarStatusBotaoParaAguardando(false);
                var mensagem = $"Ocorreu um erro ao carregar os dados. Por favor, entre em contato com o Suporte da Meta Tecnologia.\nMotivo: {e.Message}";
                await MostrarMensagemErroEVoltarTelaAnterior(mensagem);
            }
        }

        private async void EventoSelecionarEmpresa()
        {
            try
            {
                await Navegar(typeof(Filtro.FiltroEmpresaViewModel));
            }
            catch (Exception e)
            {
                await MostrarMensagemErroEVoltarTelaAnterior(e);
            }
        }
    }
}
