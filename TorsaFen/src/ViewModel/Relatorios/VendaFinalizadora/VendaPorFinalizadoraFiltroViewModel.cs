/*
 * Holds the company and date range for a report filter. The search fetches rows for them through
 * the REST client and then opens the result screen with the list and both dates. The company
 * starts from the logged-in user and is changed in place by CarregarEmpresaSelecionada. Clearing
 * sets both dates back to now and puts a placeholder company in place.
 */
using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.Cliente;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.View.Relatorios.VendaFinalizadora;
using TorsaFen.Meta.ViewModel.Filtro;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Relatorios.VendaFinalizadora
{
    public class VendaPorFinalizadoraFiltroViewModel : AViewModel
    {
        private IEmpresa empresa;

        public ICommand ComandoSelecionarEmpresa { get; set; }

        public Command ComandoBuscarVendaPorFinalizadora { get; set; }

        public IEmpresa Empresa
        {
            get { return empresa; }
            set { empresa = value; }
        }

        private DateTime dataFinal;

        public DateTime DataFinal
        {
            get { return dataFinal; }
            set { dataFinal = value; }
        }

        private DateTime dataInicial;

        public DateTime DataInicial
        {
            get { return dataInicial; }
            set { dataInicial = value; }
        }

        public VendaPorFinalizadoraFiltroViewModel() : base(typeof(VendaPorFinalizadoraFiltroPage))
        {
            // This Empresa instance is kept for the life of the view model, because
            // CarregarEmpresaSelecionada overwrites its fields rather than replacing it.
            Empresa = new Empresa(ArquivosSistema.Instancia.ObterUsuarioLogado().Empresa);

            // ComandoLimpar comes from the base class, and assigning it here connects it to
            // LimparCampos.
            ComandoLimpar = new Command(LimparCampos);
            ComandoSelecionarEmpresa = new Command(EventoSelecionarEmpresa);
            ComandoBuscarVendaPorFinalizadora = new Command(EventoBuscarVendaPorFinalizadora);

            CarregarCamposData();
        }

        /// <summary>
        /// Copies the id, CNPJ and description into the existing Empresa. It then raises a change
        /// for the whole Empresa property so bindings read the new field values.
        /// </summary>
        public void CarregarEmpresaSelecionada(Empresa empresa)
        {
            Empresa.IdEmpresa = empresa.IdEmpresa;
            Empresa.CNPJEmpresa = empresa.CNPJEmpresa;
            Empresa.DescricaoEmpresa = empresa.DescricaoEmpresa;
            OnPropertyChanged("Empresa");
        }

        #region Métodos Privados

        private void LimparCampos()
        {
            CarregarCamposData();

            // Only the description is set on the placeholder, so its other fields keep whatever a
            // new Empresa holds.
            CarregarEmpresaSelecionada(new Empresa
            {
                DescricaoEmpresa = "NENHUM"
            });
        }

        /// <summary>
        /// Writes the fields, not the properties, then raises the change for both dates.
        /// </summary>
        private void CarregarCamposData()
        {
            // DateTime.Now includes the time of day, so both dates start at the same moment.
            dataFinal = DateTime.Now;
            dataInicial = DateTime.Now;
            OnPropertyChanged(nameof(DataInicial));
            OnPropertyChanged(nameof(DataFinal));
        }

        private async void EventoSelecionarEmpresa()
        {
            try
            {
                // If navigation fails, the error is shown and the screen goes back.
                await Navegar(typeof(FiltroEmpresaViewModel));
            }
            catch (Exception erro)
            {
                await MostrarMensagemErroEVoltarTelaAnterior(erro);
            }
        }

        private async void EventoBuscarVendaPorFinalizadora()
        {
            try
            {
                // The search runs only when the company id is positive; otherwise the user is
                // asked to pick a company.
                if (Empresa.IdEmpresa > 0)
                {
                    // The button goes into its waiting state only for the duration of the REST
                    // call.
                    AlterarStatusBotaoParaAguardando(true);

                    var lista = await FactoryClienteRest.Instancia.RelatoriosVenda.ObterVendasPorFinalizadoras(DataInicial, DataFinal, Empresa.IdEmpresa);

                    AlterarStatusBotaoParaAguardando(false);

                    if (lista != null && lista.Count > 0)
                    {
                        // The result view model reads its parameters by position, so the list,
                        // start date and end date must stay in this order.
                        await Navegar(typeof(VendaPorFinalizadoraResultadoViewModel), lista, dataInicial, dataFinal);
                    }
                    else
                    {
                        // A null or empty list leaves the user on this screen with an alert.
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Informação", "Não existe dados para filtro informado.", "ENTENDI");
                    }
                }
                else
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Informação", "Selecione uma empresa antes de continuar.", "ENTENDI");
                }
            }
            catch (Exception erro)
            {
                // If the request throws, the reset above is skipped, so the button state is reset
                // here too.
                AlterarStatusBotaoParaAguardando(false);

                string mensagemErro = "Ocorreu um erro ao carregar os dados. Por favor, entre em contato com o Suporte da Nortec Sistemas.\n" +
                    "Motivo: " + erro.Message;

                await MostrarMensagemErroEVoltarTelaAnterior(mensagemErro);
            }
        }



        #endregion
    }
}
