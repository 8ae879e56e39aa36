/*
 * Builds the payables or receivables detail list for one account type and filters it by title
 * type. CarregarContasPegarReceber fills ContasPagarReceber from the incoming account, sorted by
 * total in descending order, and then copies that list into ContasPagarReceberOriginal.
 * CarregarTipoTitulosSelecionada rebuilds the visible list from that copy, keeps only the titles
 * whose type is in the selected set, and recomputes the totals. The two commands open the
 * title-type filter page, which receives TipoConta and the shared TipoTitulo object, and the
 * partner results page. Filtering reads the copy, so it only has content after the load has run.
 */
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Modelo.Enumerable;
using TorsaFen.Meta.Modelo.Financeiro;
using TorsaFen.Meta.View.Relatorios.Financeiro;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Net.Http.Headers;
using System.Windows.Input;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Relatorios.Financeiro
{
    public class ContasPagarReceberDetalhesResultadoViewModel : AViewModel
    {
        public IEmpresa Empresa { get; set; }
        public String TipoConta { get; set; }
        /// <summary>
        /// Header text: "CONTAS " followed by TipoConta. Setting TipoConta raises no notification,
        /// so the load raises "TipoContaProxy" itself after assigning it.
        /// </summary>
        public String TipoContaProxy
        {
            get
            {
                return "CONTAS " + this.TipoConta;
            }
        }

        /// <summary>
        /// Formatted total shown on screen. It is first taken from the incoming account and is
        /// recomputed after each title-type filter.
        /// </summary>
        public String TotalProxy { get; set; }
        /// <summary>
        /// One instance lives for the whole view model. AtualizarTipoTitulo copies values into it
        /// instead of replacing it, so the object handed to the filter page stays the same one. An
        /// empty ListaTitulo means no type filter.
        /// </summary>
        public TipoTitulo TipoTitulo { get; set; }

        public ICommand ComandoSelecionarTipoTitulo { get; set; }

        public ObservableCollection<ContasPagarReceber> ContasPagarReceber { get; set; }
        /// <summary>
        /// Unfiltered list captured at load time. Each filter starts again from it, so successive
        /// filters do not narrow each other.
        /// </summary>
        public IList<ContasPagarReceber> ContasPagarReceberOriginal { get; set; }
        public Command<ContasPagarReceber> ComandoSelecionarContasPagarReceber { get; set; }

        public ContasPagarReceberDetalhesResultadoViewModel() : base(typeof(ContasPagarReceberDetalhesResultadoPage))
        {
            TipoTitulo = new TipoTitulo() { Descricao = "TODOS"};
            ContasPagarReceber = new ObservableCollection<ContasPagarReceber>();
            ContasPagarReceberOriginal = new List<ContasPagarReceber>();

            this.ComandoSelecionarTipoTitulo = new Command(this.EventoSelecionarTipoTitulo);
            this.ComandoSelecionarContasPagarReceber = new Command<ContasPagarReceber>(this.EventoSelecionarContasPagarReceber); 
        }

        /// <summary>
        /// Rebuilds the visible list for a new title-type selection. Example: with selected types
        /// {A}, a partner holding A=100 and B=50 becomes a new entry with only the A title and
        /// TotalTitulo 100. A partner holding only B titles is dropped, and the overall total
        /// becomes the sum of the rebuilt entries.
        /// </summary>
        public void CarregarTipoTitulosSelecionada(TipoTitulo tipoTitulo)
        {
            // Must run first, because the loop below reads TipoTitulo.ListaTitulo for the new
            // selection.
            AtualizarTipoTitulo(tipoTitulo);            
            this.ContasPagarReceber.Clear();
            
            foreach (var item in ContasPagarReceberOriginal)
            {
                // When no types are selected, contasPorParceiro keeps the partner's full list, so
                // every partner with at least one title stays.
                var titulosSelecionados = TipoTitulo.ListaTitulo.Select(y => y.Tipo);
                IEnumerable<ContasPagarReceber> contasPorParceiro = item.ListaPorParceiro;

                if (titulosSelecionados.Count() > 0)
                {
                    contasPorParceiro = item.ListaPorParceiro.Where(x => titulosSelecionados.Contains(x.TipoTitulo));
                }

                if (contasPorParceiro.Count() > 0)
                {
                    // A new object is built instead of trimming item, so the snapshot keeps its
                    // full ListaPorParceiro for the next filter.
                    ContasPagarReceber contaParceiro = new ContasPagarReceber();
                    contaParceiro.NomeRazao = item.NomeRazao;
                    contaParceiro.ListaPorParceiro = contasPorParceiro.ToList();
                    contaParceiro.TotalTitulo = contasPorParceiro.Sum(x => x.TotalTitulo);
                    ContasPagarReceber.Add(contaParceiro);
                }
                
            }

            OnPropertyChanged("ContasPagarReceber");
            // "N2" in the current culture with an "R$" prefix. For example, 1234.5 gives
            // "R$1.234,50" under pt-BR and "R$1,234.50" under en-US.
            TotalProxy = "R$" + ContasPagarReceber.Sum(x => x.TotalTitulo).ToString("N2", CultureInfo.CurrentCulture);
            OnPropertyChanged("TotalProxy");
        }

        /// <summary>
        /// Entry point after navigation. It stores the company used by the commands, copies the
        /// total and type text, and fills the list. Any exception shows a message and returns to
        /// the previous screen.
        /// </summary>
        public async void CarregarContasPegarReceber(IEmpresa empresa, ContasPagarReceber conta)
        {

            try
            {
                Empresa = empresa;
                this.TotalProxy = conta.TotalProxy;
                OnPropertyChanged("TotalProxy");
                
                this.TipoConta = conta.Descricao;
                OnPropertyChanged("TipoContaProxy");
                
                // Largest totals first. Items are added to the existing collection, and each Add
                // notifies the bound list.
                foreach (var item in conta.Contas.OrderByDescending(x => x.TotalTitulo).ToList())
                {
                    ContasPagarReceber.Add(item);
                }

                OnPropertyChanged("ContasPagarReceber");

                // Snapshot taken after the sort, so filtered lists keep the same descending order.
                // ToList makes a new list holding the same item references.
                ContasPagarReceberOriginal = ContasPagarReceber.ToList();
            }
            catch (Exception ex)
            {
                String mensagem = "Ocorreu um erro ao carregar as informações da conta. Por favor, entre em contato com o Suporte da Meta Tecnologia.\n" + "Motivo: " + ex.Message;
                await base.MostrarMensagemErroEVoltarTelaAnterior(mensagem);
            }
        }

        private void AtualizarTipoTitulo(TipoTitulo tipoTitulo)
        {
            if (tipoTitulo != null)
            {
                TipoTitulo.Id = tipoTitulo.Id;
                TipoTitulo.Descricao = tipoTitulo.Descricao;
                TipoTitulo.ListaTitulo = tipoTitulo.ListaTitulo;
            }
            else
            {
                this.TipoTitulo.Id = 0;
                this.TipoTitulo.Descricao = "TODOS";
                this.TipoTitulo.Selecionado = false;
                this.TipoTitulo.ListaTitulo = new List<TipoTitulo>();
            }

            OnPropertyChanged("TipoTitulo");
        }

        /// <summary>
        /// Requires Empresa.IdEmpresa &gt; 0, and Empresa is assigned only in
        /// CarregarContasPegarReceber. The filter page receives the account type and the shared
        /// TipoTitulo instance.
        /// </summary>
        private async void EventoSelecionarTipoTitulo()
        {
            try
            {
                if (this.Empresa.IdEmpresa > 0)
                {
                    var filtroTipoTitulo = await Navegar(typeof(Filtro.FiltroTipoTituloViewModel)) as Filtro.FiltroTipoTituloViewModel;
                    filtroTipoTitulo.CarregarTipoTirulo(this.TipoConta, this.TipoTitulo);
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Informação", "Selecione uma empresa antes de continuar.", "ENTENDI");
                }
            }
            catch (Exception ex)
            {
                await base.MostrarMensagemErroEVoltarTelaAnterior(ex);
            }
        }

        private async void EventoSelecionarContasPagarReceber(ContasPagarReceber contasPagarReceber)
        {
            try
            {
                // Navigates first and then loads the returned view model with the company and the
                // tapped partner entry.
                ContasPagarReceberParceirosResultadoViewModel contas = await Navegar(typeof(ContasPagarReceberParceirosResultadoViewModel)) as ContasPagarReceberParceirosResultadoViewModel;
                contas.CarregarContasPegarReceber(this.Empresa, contasPagarReceber);
            }
            catch (Exception ex)
            {
                String mensagem = "Ocorreu um erro ao selecionar uma conta. Por favor, entre em contato com o Suporte da Meta Tecnologia.\n" + "Motivo: " + ex.Message;
                await base.MostrarMensagemErroEVoltarTelaAnterior(mensagem);
            }
        }
    }
}
