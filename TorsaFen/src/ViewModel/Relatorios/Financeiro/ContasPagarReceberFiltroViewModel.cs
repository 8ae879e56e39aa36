using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.Cliente;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.View.Relatorios.Financeiro;
using TorsaFen.Meta.ViewModel.Filtro;
using System;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Relatorios.Financeiro
{
    public class ContasPagarReceberFiltroViewModel : AViewModel
    {
        #region PROPRIEDADES

        public ParceiroNegocio Parceiro { get; set; }
        public IEmpresa Empresa { get; set; }
        public DateTime DataInicio { get; set; }
        public DateTime DataTermino { get; set; }
        public ICommand ComandoBuscarContasPagarReceber { get; set; }
        public ICommand ComandoSelecionarEmpresa { get; set; }
        public ICommand ComandoSelecionarParceiro { get; set; }

        #endregion

        #region CONTRUTORES

        public ContasPagarReceberFiltroViewModel() : base(typeof(ContasPagarReceberFiltroPage))
        {
            this.Parceiro = new ParceiroNegocio() { NomeRazao = "TODOS" };
            this.Empresa = new Empresa(ArquivosSistema.Instancia.ObterUsuarioLogado().Empresa);

            this.ComandoLimpar = new Command(() => this.LimparCampos());
            this.ComandoSelecionarEmpresa = new Command(() => this.EventoSelecionarEmpresa());
            this.ComandoSelecionarParceiro = new Command(() => this.EventoSelecionarParceiroNegocio());
            this.ComandoBuscarContasPagarReceber = new Command(() => this.EventoBuscarContasPagarReceber());

            CarregarCamposData();
        }

        #endregion

        #region MÉTODOS PÚBLICOS

        /// <summary>
        /// Copies the chosen fields into the existing Empresa instance instead of replacing it. The
        /// change is then raised on the whole property so bindings reread all three fields.
        /// </summary>
        public void CarregarEmpresaSelecionada(Empresa empresa)
        {
            this.Empresa.IdEmpresa = empresa.IdEmpresa;
            this.Empresa.CNPJEmpresa = empresa.CNPJEmpresa;
            this.Empresa.DescricaoEmpresa = empresa.DescricaoEmpresa;
            OnPropertyChanged(nameof(this.Empresa));
        }

        public void CarregarParceiroSelecionado(ParceiroNegocio parceiro)
        {
            if (parceiro != null && parceiro.Parceiros != null && parceiro.Parceiros.Count > 0 && parceiro.Parceiros.Any(x => x.Selecionado))
            {
                this.Parceiro.Id = parceiro.Id;
                this.Parceiro.NomeRazao = parceiro.NomeRazao;
                this.Parceiro.Parceiros = parceiro.Parceiros;
            }
            else
            {
                this.Parceiro.Id = 0;
                this.Parceiro.NomeRazao = "TODOS";
                this.Parceiro.Parceiros = new System.Collections.Generic.List<ParceiroNegocio>();
            }
           
            OnPropertyChanged(nameof(this.Parceiro));
        }

        #endregion

        #region MÉTODOS PRIVADOS

        private void LimparCampos()
        {
            // The blank company's IdEmpresa is copied too, so whether the search is blocked
            // afterwards depends on that default value.
            this.CarregarEmpresaSelecionada(new Empresa() { DescricaoEmpresa = "NENHUM" });
            this.CarregarParceiroSelecionado(new ParceiroNegocio() { NomeRazao = "TODOS" });
            this.CarregarCamposData();
        }

        /// <summary>
        /// The date properties do not notify by themselves, so each assignment is followed by an
        /// explicit change event.
        /// </summary>
        private void CarregarCamposData()
        {
            this.DataInicio = DateTime.Now;
            this.DataTermino = DateTime.Now;
            OnPropertyChanged(nameof(DataInicio));
            OnPropertyChanged(nameof(DataTermino));
        }

        #endregion

        #region EVENTOS

        private async void EventoSelecionarEmpresa()
        {
            try
            {
                await this.Navegar(typeof(FiltroEmpresaViewModel));
            }
            catch (Exception e)
            {
                await MostrarMensagemErroEVoltarTelaAnterior(e);
            }
        }

        private async void EventoBuscarContasPagarReceber()
        {
            try
            {
                // Without a company Id above zero, the user gets an alert and no request is made.
                if (this.Empresa.IdEmpresa > 0)
                {
                    this.AlterarStatusBotaoParaAguardando(true);

                    // Ids are sent only when the list holds at least one unselected partner; when
                    // every partner is selected or the list is null, an empty string is sent.
                    // Example: partners 3 (selected), 7 (unselected) and 9 (selected) give "3,9".
                    var idsParceiros = this.Parceiro.Parceiros != null && this.Parceiro.Parceiros.Any(x => !x.Selecionado)
                        ? string.Join(",", this.Parceiro.Parceiros.Where(x => x.Selecionado).Select(x => x.Id))
                        : string.Empty;

                    var contaPagarReceber = await FactoryClienteRest.Instancia.RelatoriosFinanceiro.ObterContasPagarReceber(this.Empresa.IdEmpresa,
                    this.DataInicio, this.DataTermino, idsParceiros);

                    // The button leaves its waiting state before the branching, so it is restored
                    // whether the code navigates or shows the no-data alert.
                    this.AlterarStatusBotaoParaAguardando(false);

                    // Results move on only if the list is non-empty and every item has a non-blank
                    // Descricao. The result screen groups by that field, and any blank one sends
                    // the user to the no-data alert instead.
                    if (contaPagarReceber != null && contaPagarReceber.Count > 0 && !contaPagarReceber.Any(x => string.IsNullOrWhiteSpace(x.Descricao)))
                    {
                        await this.Navegar(typeof(ContasPagarReceberResultadoViewModel),this.Empresa,contaPagarReceber);
                        return;
                    }

                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Informação", "Não existe dados para filtro informado.", "ENTENDI");
                }
                else
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Informação", "Selecione uma empresa antes de continuar.", "ENTENDI");
            }
            catch (Exception e)
            {
                // The waiting state is cleared here too, because an exception from the request
                // skips the reset above.
                this.AlterarStatusBotaoParaAguardando(false);
                string msg = $"Ocorreu um erro ao carregar as contas. Por favor, entre em contato com o Suporte da Meta Tecnologia.\nMotivo: {e.Message}";
                await MostrarMensagemErroEVoltarTelaAnterior(msg);
            }
        }

        private async void EventoSelecionarParceiroNegocio()
        {
            try
            {
                // The filter screen gets the current company and partner so it can show the
                // existing selection. If the cast gives null, the call below throws and ends up in
                // the error handler.
                var vm = await this.Navegar(typeof(FiltroParceiroNegocioViewModel)) as FiltroParceiroNegocioViewModel;
                vm.CarregarParceiros(this.Empresa, this.Parceiro);
            }
            catch (Exception e)
            {
                await MostrarMensagemErroEVoltarTelaAnterior(e);
            }
        }

        #endregion
    }
}
