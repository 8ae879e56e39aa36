/*
 * Filter screen for the fuel-stock forecast report. It keeps a company, preset from the logged-in
 * user, and the list of that company's fuels, reloading the list whenever the company is set or
 * cleared. Choosing a fuel asks the REST client for that fuel's current stock and hands the rows
 * to the result screen. Loads are async void and start from the constructor and from every company
 * change, so several can be running at once.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;

using Xamarin.Forms;

using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.View.Relatorios;
using TorsaFen.Meta.Cliente;
using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.ViewModel.Filtro;

namespace TorsaFen.Meta.ViewModel.Relatorios
{
    public class EstoqueCombustivelPrecisaoEncerramentoFiltroViewModel : AViewModel
    {
        private IEmpresa empresa;
        private ObservableCollection<Combustivel> combustiveis;

        public ICommand ComandoSelecionarEmpresa { get; set; }

        /// <summary>
        /// Takes the chosen Combustivel as its command parameter, and its IdCombustivelVersoes is
        /// what the stock request sends.
        /// </summary>
        public Command<Combustivel> ComandoBuscarEstoqueAtual { get; set; }

        public IEmpresa Empresa { get => empresa; set => empresa = value; }

        public ObservableCollection<Combustivel> Combustiveis { get => combustiveis; set => combustiveis = value; }

        public EstoqueCombustivelPrecisaoEncerramentoFiltroViewModel() : base(typeof(EstoqueCombustivelPrecisaoEncerramentoFiltroPage))
        {
            Empresa = new Empresa(ArquivosSistema.Instancia.ObterUsuarioLogado().Empresa);
            Combustiveis = new ObservableCollection<Combustivel>();

            ComandoLimpar = new Command(LimparCampos);
            ComandoSelecionarEmpresa = new Command(EventoSelecionarEmpresa);
            ComandoBuscarEstoqueAtual = new Command<Combustivel>(EventoBuscarEstoqueCombustivel);

            CarregarCombustiveis();
        }

        /// <summary>
        /// Copies the chosen company into the existing Empresa instance, raises its change, then
        /// starts a fresh fuel load for the new id.
        /// </summary>
        public void CarregarEmpresaSelecionada(Empresa empresa)
        {
            Empresa.IdEmpresa = empresa.IdEmpresa;
            Empresa.CNPJEmpresa = empresa.CNPJEmpresa;
            Empresa.DescricaoEmpresa = empresa.DescricaoEmpresa;

            OnPropertyChanged("Empresa");

            CarregarCombustiveis();
        }

        private void LimparCampos()
        {
            // The selection path already reloads the fuels, so this call starts a second load for
            // the same company. The clear after the await keeps the two loads from doubling the
            // list.
            CarregarEmpresaSelecionada(new Empresa { DescricaoEmpresa = "NENHUM" });
            CarregarCombustiveis();
        }

        private async void CarregarCombustiveis()
        {
            try
            {
                // Emptied before the request so that a company with no id, or one still loading,
                // shows none of the previous company's fuels.
                Combustiveis.Clear();

                if (Empresa.IdEmpresa > 0)
                {
                    // The id is captured before the await so the check below can compare it with
                    // the company current when the answer arrives.
                    long idEmpresa = Empresa.IdEmpresa;
                    var combustiveisDb = await FactoryClienteRest.Instancia.Combustivel.ObterTodosCombustiveis(idEmpresa);

                    // Loads overlap when the company changes during one: only the answer for the
                    // company still chosen fills the list, replacing what another load added.
                    if (idEmpresa != Empresa.IdEmpresa)
                        return;
                    Combustiveis.Clear();

                    foreach (var combustivel in combustiveisDb)
                    {
                        Combustiveis.Add(combustivel);
                    }

                    OnPropertyChanged("Combustiveis");
                }
            }
            catch (Exception ex)
            {
                await MostrarMensagemErroEVoltarTelaAnterior(ex);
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

        private async void EventoBuscarEstoqueCombustivel(Combustivel combustivel)
        {
            try
            {
                // Same guard as the fuel load: without a positive company id nothing is requested.
                if (Empresa.IdEmpresa > 0)
                {
                    AlterarStatusBotaoParaAguardando(true);

                    var listaEstoqueCombustivel = await FactoryClienteRest.Instancia.RelatoriosEstoque.ObterEstoqueAtualCombustivelPorId(Empresa.IdEmpresa, combustivel.IdCombustivelVersoes);

                    AlterarStatusBotaoParaAguardando(false);

                    if (listaEstoqueCombustivel != null && listaEstoqueCombustivel.Count > 0)
                    {
                        var viewModelResultado = await Navegar(typeof(EstoqueCombustivelPrecisaoEncerramentoResultadoViewModel)) as EstoqueCombustivelPrecisaoEncerramentoResultadoViewModel;

                        viewModelResultado.BuscarEstoqueCombustivel(listaEstoqueCombustivel);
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
                // The button is reset here because a failed request skips the reset after it. The
                // exception text is appended to the message shown before going back.
                AlterarStatusBotaoParaAguardando(false);

                string mensagemErro = "Ocorreu um erro ao carregar os dados. Por favor, entre em contato com o Suporte da Meta Tecnologia.\nMotivo: " + ex.Message;

                await MostrarMensagemErroEVoltarTelaAnterior(mensagemErro);
            }
        }
    }
}
