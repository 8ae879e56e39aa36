/*
 * Filter screen for the partners-without-activity report. It holds a day count, 30 by default, and
 * a company preset from the logged-in user. Its search command sends both to the REST client and
 * opens the result screen with the partners returned. Picking a company opens a separate filter
 * screen, and CarregarEmpresaSelecionada is the public entry through which a chosen company is
 * copied in.
 */
using System;
using System.Windows.Input;

using Xamarin.Forms;

using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Cliente;
using TorsaFen.Meta.View.Relatorios;
using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.ViewModel.Filtro;

namespace TorsaFen.Meta.ViewModel.Relatorios
{
    public class ClienteSemAtividadeFiltroViewModel : AViewModel
    {
        public int QuantidadeDias { get; set; }

        public IEmpresa Empresa { get; set; }

        public ICommand ComandoSelecionarEmpresa { get; set; }

        public ICommand ComandoBuscarClientesSemMovimento { get; set; }

        public ClienteSemAtividadeFiltroViewModel() : base(typeof(ClienteSemAtividadeFiltroPage))
        {
            QuantidadeDias = 30;
            Empresa = new Empresa(ArquivosSistema.Instancia.ObterUsuarioLogado().Empresa);

            ComandoLimpar = new Command(LimparCampos);
            ComandoSelecionarEmpresa = new Command(EventoSelecionarEmpresa);
            ComandoBuscarClientesSemMovimento = new Command(EventoBuscarClientesSemMovimento);
        }

        /// <summary>
        /// Copies the three fields into the existing Empresa instance instead of replacing it, then
        /// raises the Empresa change so bindings read them again.
        /// </summary>
        public void CarregarEmpresaSelecionada(Empresa empresa)
        {
            Empresa.IdEmpresa = empresa.IdEmpresa;
            Empresa.CNPJEmpresa = empresa.CNPJEmpresa;
            Empresa.DescricaoEmpresa = empresa.DescricaoEmpresa;

            OnPropertyChanged("Empresa");
        }

        private void LimparCampos()
        {
            // Clearing reuses the selection path with a company that carries only the description
            // NENHUM.
            CarregarEmpresaSelecionada(new Empresa { DescricaoEmpresa = "NENHUM" });
        }

        private async void EventoBuscarClientesSemMovimento()
        {
            try
            {
                // Without a positive company id the search is refused with a prompt, so no request
                // is sent.
                if (Empresa.IdEmpresa > 0)
                {
                    AlterarStatusBotaoParaAguardando(true);

                    var listaParceiros = await FactoryClienteRest.Instancia.RelatoriosFinanceiro.ObterParceiroNegocioSemMovimento(Empresa.IdEmpresa, QuantidadeDias);

                    AlterarStatusBotaoParaAguardando(false);

                    if (listaParceiros != null && listaParceiros.Count > 0)
                    {
                        // The result screen is navigated to first and then filled through the view
                        // model instance that Navegar returns.
                        var viewModelResultado = await Navegar(typeof(ClienteSemAtividadeResultadoViewModel)) as ClienteSemAtividadeResultadoViewModel;

                        viewModelResultado.BuscarParceirosSemMovimento(listaParceiros);
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Informação", "Não existe dados para filtro informado.", "ENTENDI");
                    }
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Informação", "Selecione uma empresa antes de continuar.", "ENTENDI");
                }
            }
            catch (Exception ex)
            {
                // The button is reset here because a throw from the request skips the reset above.
                // The message appends the exception text before going back a page.
                AlterarStatusBotaoParaAguardando(false);

                string mensagemErro = "Ocorreu um erro ao carregar os dados. Por favor, entre em contato com o Suporte da Meta Tecnologia.\nMotivo: " + ex.Message;

                await MostrarMensagemErroEVoltarTelaAnterior(mensagemErro);
            }
        }

        private async void EventoSelecionarEmpresa()
        {
            try
            {
                await Navegar(typeof(FiltroEmpresaViewModel));
            }
            catch (Exception ex)
            {
                await MostrarMensagemErroEVoltarTelaAnterior(ex);
            }
        }
    }
}
