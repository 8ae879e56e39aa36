/*
 * Collects a company and a day count for the products-without-turnover report, fetches the rows
 * from the sales-report REST client and hands them to a ProdutoSemGiroResultadoViewModel. The
 * company starts from the logged-in user's company and QuantidadeDias starts at 30.
 * CarregarEmpresaSelecionada changes the company in place, and LimparCampos resets it through that
 * same method. The search checks the company and then the day count, and marks the button as
 * waiting only around the REST call. It navigates to the result page only when at least one row
 * came back, and passes the list to the view model that navigation returns.
 */
using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.Cliente;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.View.Relatorios;
using TorsaFen.Meta.ViewModel.Filtro;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Relatorios
{
    public class ProdutoSemGiroFiltroViewModel : AViewModel
    {
        #region Propriedade

        public int QuantidadeDias { get; set; }
        public IEmpresa Empresa { get; set; }

        public ICommand ComandoSelecionarEmpresa { get; set; }
        public ICommand ComandoBuscarProdutosSemGiro { get; set; }

        #endregion Propriedade

        #region Construtor

        public ProdutoSemGiroFiltroViewModel() : base(typeof(ProdutoSemGiroFiltroPage))
        {
            // Default look-back window in days; the search rejects zero or negative values, so the
            // user must keep a positive number here.
            QuantidadeDias = 30;
            Empresa = new Empresa(ArquivosSistema.Instancia.ObterUsuarioLogado().Empresa);
            ComandoLimpar = new Command(LimparCampos);
            ComandoSelecionarEmpresa = new Command(EventoSelecionarEmpresa);
            ComandoBuscarProdutosSemGiro = new Command(EventoBuscarProdutosSemGiro);
        }

        #endregion Construtor

        #region Metodo

        /// <summary>
        /// Copies the id, CNPJ and description into the existing Empresa object rather than
        /// replacing it, then raises PropertyChanged for Empresa so bindings reread those fields.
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
            // Clearing goes through the same copy path with a company whose only set field is the
            // NENHUM description; the id is not set here, so the search's positive-id check
            // decides whether a company must be picked again.
            CarregarEmpresaSelecionada(new Empresa { DescricaoEmpresa = "NENHUM" });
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

        private async void EventoBuscarProdutosSemGiro()
        {
            try
            {
                // Checks run in order, company first and then day count, so with neither valid
                // only the company message is shown.
                if (Empresa.IdEmpresa > 0)
                {
                    if (QuantidadeDias > 0)
                    {
                        // Waiting state covers just the REST call; it is cleared before any alert
                        // or navigation below.
                        AlterarStatusBotaoParaAguardando(true);

                        IList<ProdutoSemGiro> listaProdutos = await FactoryClienteRest.Instancia.RelatoriosVenda.ObterProdutosSemGiro(Empresa.IdEmpresa, QuantidadeDias);

                        AlterarStatusBotaoParaAguardando(false);

                        if (listaProdutos != null && listaProdutos.Count > 0)
                        {
                            // The result view model is the instance Navegar returns, and it is
                            // filled only after navigation has completed.
                            ProdutoSemGiroResultadoViewModel viewModel = await Navegar(typeof(ProdutoSemGiroResultadoViewModel)) as ProdutoSemGiroResultadoViewModel;
                            viewModel.BuscarProdutosSemGiro(listaProdutos);
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("Informação", "Não existe dados para filtro informado.", "ENTENDI");
                        }
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Informação", "Informe um valor maior que 0. (Zero)", "ENTENDI");
                    }
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Informação", "Selecione uma empresa antes de continuar.", "ENTENDI");
                }
            }
            catch (Exception ex)
            {
                // The button is reset here too, because the failure may come from the REST call
                // after the button was marked as waiting.
                AlterarStatusBotaoParaAguardando(false);

                string mensagemErro = "Ocorreu um erro ao carregar os dados. Por favor, entre em contato com o Suporte da Exemplo Sistemas.\nMotivo: " + ex.Message;
                await MostrarMensagemErroEVoltarTelaAnterior(mensagemErro);
            }
        }

        #endregion Metodo
    }
}
