using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.Excecao;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Modelo.Financeiro;
using TorsaFen.Meta.View.Financeiro;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;
using TorsaFen.Meta.Cliente;
using System.Linq;
using TorsaFen.Meta.Utilitarios.Extensions;
using TorsaFen.Meta.ViewModel.Filtro;

namespace TorsaFen.Meta.ViewModel.Financeiro
{
    /// <summary>
    /// Filter for pending approvals. It defaults to the logged-in user's company, the current month
    /// up to now, every partner, every title type, and every entry kind.
    /// </summary>
    public class AprovacaoLancamentoFiltroViewModel : AViewModel
    {
        #region :: Loads Targets 
        /// <summary>
        /// Handed by reference to the partner picker, and changed in place by
        /// CarregarEmpresaSelecionada rather than replaced.
        /// </summary>
        public IEmpresa Empresa { get; set; }
        public DateTime DataInicio { set; get; }
        public DateTime DataTermino { set; get; }
        public ParceiroNegocio Parceiro { get; set; }
        /// <summary>
        /// Entry-kind options from CarregarComboTipo; the selected pair's long value is the last
        /// argument of the search call.
        /// </summary>
        public IList<KeyValuePair<string, long>> Tipos { get; set; }
        public KeyValuePair<string, long> TipoSelecionado { get; set; }
        /// <summary>
        /// Only ListaTitulo feeds the search parameter; Id and Descricao are what the screen shows.
        /// </summary>
        public TipoTitulo TipoTituloSelecionado { get; set; }
        #endregion :: Loads Targets 

        #region :: Commands 
        public ICommand ComandoSelecionarEmpresa { get; set; }
        public ICommand ComandoBuscarLancamentos { get; set; }
        public ICommand ComandoSelecionarParceiro { get; set; }
        public ICommand ComandoSelecionarTipoTitulo { get; set; }
        #endregion :: Commands 

        #region :: Constructor
        public AprovacaoLancamentoFiltroViewModel() : base(typeof(AprovacaoLancamentoFiltroPage))
        {

            // Must run before the next line, which reads index 0 of the list built here.
            this.CarregarComboTipo();
            this.TipoSelecionado = this.Tipos[0];
            // For example, on the 17th of a month the period runs from the 1st of that month to
            // the present moment.
            this.DataInicio = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            this.DataTermino = DateTime.Now;
            this.Parceiro = new ParceiroNegocio()
            {
                NomeRazao = "TODOS"
            };
            // ListaTitulo is not assigned here; the search treats null the same as an empty list
            // and sends "-1".
            this.TipoTituloSelecionado = new TipoTitulo()
            {
                Descricao = "TODOS"
            };
            // A copy of the logged-in company, so editing the filter never changes the stored
            // session user.
            this.Empresa = new Empresa(ArquivosSistema.Instancia.ObterUsuarioLogado().Empresa);
            this.ComandoLimpar = new Command(LimparCampos);
            this.ComandoSelecionarEmpresa = new Command(this.EventoSelecionarEmpresa);
            this.ComandoBuscarLancamentos = new Command(EventoBuscarLancamentos);
            this.ComandoSelecionarTipoTitulo = new Command(this.EventoSelecionarTipoTitulo);
            this.ComandoSelecionarParceiro = new Command(this.EventoSelecionarParceiroNegocio);
        }
        #endregion :: Constructor

        #region :: Loads 
        /// <summary>
        /// Only the id, CNPJ and description are copied; other fields of the given company are not
        /// carried over. A null argument throws inside the try and is reported through the error
        /// message path.
        /// </summary>
        public async void CarregarEmpresaSelecionada(Empresa empresa)
        {
            try
            {
                // Copies the fields into the existing Empresa instance instead of replacing it, so
                // references already handed to other pages stay current.
                this.Empresa.IdEmpresa = empresa.IdEmpresa;
                this.Empresa.CNPJEmpresa = empresa.CNPJEmpresa;
                this.Empresa.DescricaoEmpresa = empresa.DescricaoEmpresa;
                OnPropertyChanged(nameof(Empresa));
            }
            catch (Exception ex)
            {
                var mensagem = $"Ocorreu um erro ao selecionar uma empresa. Por favor, entre em contato com o Suporte da Orbis Sistemas.\nMotivo: {ex.Message}";
                await MostrarMensagemErroEVoltarTelaAnterior(mensagem);
            }

        }

        public async void CarregarParceiroSelecionado(ParceiroNegocio parceiro)
        {
            try
            {
                if (parceiro != null)
                {
                    this.Parceiro.Id = parceiro.Id;
                    this.Parceiro.NomeRazao = parceiro.NomeRazao;
                }
                else
                {
                    this.Parceiro.Id = 0;
                    this.Parceiro.NomeRazao = "TODOS";
                }
                OnPropertyChanged(nameof(Parceiro));
            }
            catch (Exception ex)
            {
                var mensagem = $"Ocorreu um erro ao selecionar uma empresa. Por favor, entre em contato com o Suporte da Orbis Sistemas.\nMotivo: {ex.Message}";
                await MostrarMensagemErroEVoltarTelaAnterior(mensagem);
            }

        }

        /// <summary>
        /// Unlike the other Carregar methods this one has no try/catch, so a failure reaches the
        /// caller. The non-null branch leaves Selecionado as it was; only the null branch clears
        /// it.
        /// </summary>
        public void CarregarTipoTitulosSelecionada(TipoTitulo tipoTitulo)
        {
            if (tipoTitulo != null)
            {
                this.TipoTituloSelecionado.Id = tipoTitulo.Id;
                this.TipoTituloSelecionado.Descricao = tipoTitulo.Descricao;
                // The list reference is shared with the given object, not copied.
                this.TipoTituloSelecionado.ListaTitulo = tipoTitulo.ListaTitulo;

            }
            else
            {
                this.TipoTituloSelecionado.Id = 0;
                this.TipoTituloSelecionado.Descricao = "TODOS";
                this.TipoTituloSelecionado.Selecionado = false;
                // Resets to an empty list, so the search sends "-1" for title types.
                this.TipoTituloSelecionado.ListaTitulo = new List<TipoTitulo>();
            }
            OnPropertyChanged(nameof(TipoTituloSelecionado));
        }
        #endregion :: Loads 

        #region :: Methods 

        /// <summary>
        /// Each reset goes through the in-place update methods, so each one raises its own property
        /// change for the bindings.
        /// </summary>
        private void LimparCampos()
        {
            this.CarregarParceiroSelecionado(null);
            this.CarregarTipoTitulosSelecionada(null);
            // The cleared company has IdEmpresa at its default, which blocks searches until a
            // company is chosen again.
            this.CarregarEmpresaSelecionada(new Empresa() { DescricaoEmpresa = "NENHUM" });
        }

        /// <summary>
        /// Inserting at 0, 1 and 2 into an empty list is the same as appending in order, giving
        /// values -1, 0 and 1.
        /// </summary>
        private void CarregarComboTipo()
        {
            this.Tipos = new List<KeyValuePair<string, long>>();
            this.Tipos.Insert(0, new KeyValuePair<string, long>("TODOS", -1));
            this.Tipos.Insert(1, new KeyValuePair<string, long>("DESPESA/A PAGAR", 0));
            this.Tipos.Insert(2, new KeyValuePair<string, long>("FATURA", 1));
        }
        #endregion :: Methods 

        #region :: Events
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

        private async void EventoBuscarLancamentos()
        {
            try
            {
                // A search is allowed only with a positive company id.
                if (this.Empresa.IdEmpresa > 0)
                {
                    AlterarStatusBotaoParaAguardando(true);

                    // Selected title ids are joined with commas; with no selection "-1" is sent
                    // instead.
                    string stringTipoTitulos = (this.TipoTituloSelecionado.ListaTitulo != null && this.TipoTituloSelecionado.ListaTitulo.Count > 0) ?
                               this.TipoTituloSelecionado.ListaTitulo.Select(x => x.Id).GerarTextoComOsIdentificadoresDivididosPorVirgula() :
                               "-1";
                    
                    long? idParceiro = this.Parceiro.IsNull() ? default(long?) : this.Parceiro.Id;

                    // The dates are sent as they are, so DataTermino keeps the time of day it was
                    // created or edited with.
                    IEnumerable<AprovacaoLancamento> lancamentos = await FactoryClienteRest.Instancia.RelatoriosFinanceiro.ObterPendenciasAprovacao(this.Empresa.IdEmpresa, DataInicio, DataTermino, stringTipoTitulos, idParceiro, this.TipoSelecionado.Value);

                    // Turned off before navigating or showing the empty-result alert; the catch
                    // blocks turn it off themselves.
                    AlterarStatusBotaoParaAguardando(false);

                    // Count() enumerates the results once more just to check for emptiness.
                    if (lancamentos != null && lancamentos.Count() > 0)
                    {
                        // The same Empresa, Parceiro and title-type instances are handed to the
                        // results view model, along with the entry-kind pair and both dates.
                        await Navegar(typeof(AprovacaoLancamentoResultadoViewModel), lancamentos, this.Empresa, DataInicio, DataTermino, this.Parceiro, TipoTituloSelecionado, TipoSelecionado);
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
            catch (OperationCanceledException operationEx)
            {
                // TaskCanceledException derives from OperationCanceledException, so any task
                // cancellation during the call also shows this server-version message.
                await Application.Current.MainPage.DisplayAlert("Informação", $"Funcionalidade não disponível para a versão do seu Orbis Server Global.\n\nPor favor, solicite a atualização para ter acesso a esta funcionalidade.", "ENTENDI");
                AlterarStatusBotaoParaAguardando(false);
            }
            catch (Exception ex)
            {
                // Turned off before the error message, because the busy state was set earlier in
                // the try.
                AlterarStatusBotaoParaAguardando(false);

                var mensagem = $"Ocorreu um erro ao carregar os lançamentos. Por favor, entre em contato com o Suporte da Orbis Sistemas.\nMotivo: {ex.Message}";
                await MostrarMensagemErroEVoltarTelaAnterior(mensagem);
            }
        }

        private async void EventoSelecionarTipoTitulo()
        {
            try
            {
                // Uses the same positive company id rule as the search; choosing a partner has no
                // such check.
                if (this.Empresa.IdEmpresa > 0)
                {
                    // Navegar returns the view model it created, which is cast so the current
                    // selection can be passed to it.
                    FiltroTipoTituloViewModel tipoTituloViewModel = (FiltroTipoTituloViewModel)await Navegar(typeof(Filtro.FiltroTipoTituloViewModel));
                    // Passes the current selection object, which CarregarTipoTitulosSelecionada
                    // later updates in place.
                    tipoTituloViewModel.CarregarTipoTirulo("APROVACAO", this.TipoTituloSelecionado);
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Informação", "Selecione uma empresa antes de continuar.", "ENTENDI");
                }
            }
            catch (Exception ex)
            {
                await MostrarMensagemErroEVoltarTelaAnterior(ex);
            }
        }

        private async void EventoSelecionarParceiroNegocio()
        {
            try
            {
                FiltroParceiroNegocioUnicoViewModel filtroParceiroViewModel = (FiltroParceiroNegocioUnicoViewModel)await Navegar(typeof(FiltroParceiroNegocioUnicoViewModel));
                // Passes the current company and the current Parceiro instance.
                filtroParceiroViewModel.CarregarParceiros(this.Empresa, this.Parceiro);
            }
            catch (Exception ex)
            {
                await MostrarMensagemErroEVoltarTelaAnterior(ex);
            }
        }
        #endregion :: Events
    }
}
