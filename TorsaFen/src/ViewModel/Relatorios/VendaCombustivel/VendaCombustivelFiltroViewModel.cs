/*
 * Holds the filter for the fuel sales report. The filter has a company, which starts as the
 * logged-in user's company, a date range whose two ends both start at now, and two text choices
 * for value type and date type. The search command checks for a positive company id and maps each
 * text to 0 or 1. It then asks the REST client for the sales and either navigates to the result
 * view model with the list and both dates or shows an alert. A company chosen elsewhere is copied
 * in through CarregarEmpresaSelecionada.
 */
using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.Cliente;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Modelo.Relatorios;
using TorsaFen.Meta.View;
using TorsaFen.Meta.View.Relatorios;
using TorsaFen.Meta.View.Relatorios.VendaCombustivel;
using TorsaFen.Meta.ViewModel.Relatorios.VendaFinalizadora;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Relatorios.VendaCombustivel
{
    public class VendaCombustivelFiltroViewModel : AViewModel
    {
        public string TipoValor { get; set; }
        public string TipoData { get; set; }
        public ICommand ComandoSelecionarEmpresa { get; set; }
        public Command ComandoBuscarVendaCombustivel { get; set; }
        public IEmpresa Empresa { get => empresa; set => empresa = value; }
        public DateTime DataFinal { get => dataFinal; set => dataFinal = value; }
        public DateTime DataInicial { get => dataInicial; set => dataInicial = value; }
        private IEmpresa empresa;
        private DateTime dataFinal;
        private DateTime dataInicial;

        public VendaCombustivelFiltroViewModel() : base(typeof(VendaDeCombustivelFiltroPage))
        {
            // The filter starts on the logged-in user's company, so a search can run without
            // opening the company picker.
            Empresa = new Empresa(ArquivosSistema.Instancia.ObterUsuarioLogado().Empresa);

            TipoValor = "BRUTO";
            TipoData = "ABASTECIMENTO";

            ComandoLimpar = new Command(LimparCampos);
            ComandoSelecionarEmpresa = new Command(EventoSelecionarEmpresa);
            ComandoBuscarVendaCombustivel = new Command(EventoBuscarVendaCombustivel);
            
            CarregarCamposData();
        }

        public void CarregarEmpresaSelecionada(Empresa empresa)
        {
            // Copies field by field into the Empresa held since construction instead of replacing
            // it, then raises Empresa so bindings read the whole object again.
            this.Empresa.IdEmpresa = empresa.IdEmpresa;
            this.Empresa.CNPJEmpresa = empresa.CNPJEmpresa;
            this.Empresa.DescricaoEmpresa = empresa.DescricaoEmpresa;

            OnPropertyChanged("Empresa");
        }

        #region METODOS PRIVADO
        private void LimparCampos()
        {
            this.CarregarCamposData();
            // The placeholder company sets only DescricaoEmpresa and leaves IdEmpresa at Empresa's
            // default; the search runs only when that id is above 0.
            this.CarregarEmpresaSelecionada(new Empresa() { DescricaoEmpresa = "NENHUM" });
        }

        private void CarregarCamposData()
        {
            // Writes the backing fields directly, so each date is raised by name afterwards for
            // the pickers to refresh.
            dataFinal = DateTime.Now;
            dataInicial = DateTime.Now;
            OnPropertyChanged(nameof(DataInicial));
            OnPropertyChanged(nameof(DataFinal));
        }

        private async void EventoSelecionarEmpresa()
        {
            try
            {
                await Navegar(typeof(Filtro.FiltroEmpresaViewModel));
            }
            catch (Exception ex)
            {
                await MostrarMensagemErroEVoltarTelaAnterior(ex);
            }
        }

        private async void EventoBuscarVendaCombustivel()
        {
            try
            {
                // Only a positive company id reaches the server; otherwise an alert asks for a
                // company and nothing else happens.
                if (this.Empresa.IdEmpresa > 0)
                {
                    // The waiting state is turned off right after the request and again in the
                    // catch, so a failing request does not leave the button waiting.
                    AlterarStatusBotaoParaAguardando(true);

                    // Example: TipoValor "BRUTO" gives 0 and any other text 1; TipoData
                    // "MOVIMENTO" gives 0, so the default "ABASTECIMENTO" gives 1.
                    var tipoValor = this.TipoValor == "BRUTO" ? 0 : 1;
                    var tipoData = this.TipoData == "MOVIMENTO" ? 0 : 1;
                    var vendasCombustivel = await FactoryClienteRest.Instancia.RelatoriosVenda.ObterVendasCombustivel(this.DataInicial, this.DataFinal, this.Empresa.IdEmpresa, tipoValor, tipoData);
                    AlterarStatusBotaoParaAguardando(false);

                    if (vendasCombustivel != null && vendasCombustivel.Count > 0)
                    {
                        // The result view model receives three parameters in this order: the sales
                        // list, the start date and the end date.
                        await Navegar(typeof(VendaFinalizadora.VendaCombustivelResultadoViewModel), vendasCombustivel, dataInicial, dataFinal);
                    }
                    else
                        await Application.Current.MainPage.DisplayAlert("Informação", "Não existe dados para filtro informado.", "ENTENDI");
                }
                else
                    await Application.Current.MainPage.DisplayAlert("Informação", "Selecione uma empresa antes de continuar.", "ENTENDI");
            }
            catch (Exception ex)
            {
                AlterarStatusBotaoParaAguardando(false);
                // The exception text is appended after "Motivo: " so the shown message carries the
                // cause of the failure.
                var mensagem = "Ocorreu um erro ao carregar os dados. Por favor, entre em contato com o Suporte da Exemplo Sistemas.\n" +
                               "Motivo: " + ex.Message;
                await MostrarMensagemErroEVoltarTelaAnterior(mensagem);
            }
        }
        #endregion
    }
}
