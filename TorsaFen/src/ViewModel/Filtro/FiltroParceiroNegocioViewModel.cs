/*
 * Shows a company's business partners as a tickable list sorted by NomeRazao and sends the ticked
 * state back to ContasPagarReceberFiltroViewModel or AprovacaoLancamentoFiltroViewModel.
 * CarregarParceiros loads the list and restores earlier ticks from a ParceiroNegocio container
 * whose Parceiros list holds the previous choice; EventoSelecionarParceiro builds the same kind of
 * container from the current list. Each loaded partner's PropertyChanged re-raises
 * SelecionarTodos, so the select-all toggle follows individual ticks. The clear command sends null
 * instead of a container.
 */
using TorsaFen.Meta.Cliente;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.View.Filtro;
using TorsaFen.Meta.ViewModel.Financeiro;
using TorsaFen.Meta.ViewModel.Relatorios.Financeiro;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Filtro
{
    public class FiltroParceiroNegocioViewModel : AViewModel
    {
        #region | Atributos |

        private ObservableCollection<ParceiroNegocio> parceiros;

        #endregion

        #region | Propriedades |

        /// <summary>
        /// Derived value, never stored. With 3 partners and 2 ticked it reads false; the setter
        /// ticks or unticks every partner, unless the value is already what it reads.
        /// </summary>
        public bool SelecionarTodos
        {
            get
            {
                // An empty list reads as not all selected, so the toggle is off when no partners
                // load.
                if (this.Parceiros.Count == 0)
                    return false;

                foreach (var item in this.Parceiros)
                {
                    if (!item.Selecionado)
                        return false;
                }

                return true;
            }
            set
            {
                // Makes writing the value the getter already returns a no-op, so setting it causes
                // no pass over the partners.
                if (value == this.SelecionarTodos)
                    return;

                foreach (var item in this.Parceiros)
                {
                    item.Selecionado = value;
                }
            }
        }
        public Command ComandoSelecionarParceiro { get; set; }      
        public ObservableCollection<ParceiroNegocio> Parceiros
        {
            get
            {
                return this.parceiros;
            }
            set
            {
                this.parceiros = value;
            }
        }

        #endregion

        #region | Construtores |

        public FiltroParceiroNegocioViewModel() : base(typeof(SelecaoParceiroNegocioPage))
        {
            parceiros = new ObservableCollection<ParceiroNegocio>();
            ComandoLimpar = new Command(EventoLimparTodos);
            ComandoSelecionarParceiro = new Command(EventoSelecionarParceiro);
        }

        #endregion

        #region | Metodos |

        /// <summary>
        /// parceiro acts as a container: only its Parceiros list is read, to copy each earlier
        /// Selecionado flag onto the freshly loaded partner with the same Id. Loaded partners
        /// missing from that list keep the flag the service returned, and a null parceiro restores
        /// nothing.
        /// </summary>
        public async void CarregarParceiros(IEmpresa empresa, ParceiroNegocio parceiro)
        {
            try
            {
                this.Parceiros.Clear();

                var parceiros = await FactoryClienteRest.Instancia.ParceiroNegocio.ObterParceirosPelaEmpresa(empresa.IdEmpresa);
                // A null result leaves the list empty but still raises the Parceiros change below,
                // with no error shown.
                if (parceiros != null)
                {
                    foreach (var item in parceiros.OrderBy(x => x.NomeRazao))
                    {
                        if (parceiro != null && parceiro.Parceiros != null)
                        {
                            var selecao = parceiro.Parceiros.FirstOrDefault(x => x.Id == item.Id);
                            if (selecao != null)
                            {
                                item.Selecionado = selecao.Selecionado;
                            }
                        }

                        // Any property change on a partner makes bindings re-read the derived
                        // SelecionarTodos. The lambda keeps this view model referenced from each
                        // item.
                        item.PropertyChanged += (sender, e) =>
                        {
                            OnPropertyChanged(nameof(this.SelecionarTodos));
                        };

                        this.Parceiros.Add(item);
                    }
                   
                }

                OnPropertyChanged(nameof(this.Parceiros));
            }
            catch (Exception ex)
            {
                string erro = "Ocorreu um erro ao carregar os Parceiros. Por favor, entre em contato com o Suporte da Meta Tecnologia.";

                erro += "\nMotivo: " + ex.Message;

                await MostrarMensagemErroEVoltarTelaAnterior(erro);
            }
        }

        /// <summary>
        /// Navigates back and passes null to the caller's CarregarParceiroSelecionado instead of a
        /// container.
        /// </summary>
        async void EventoLimparTodos()
        {
            var viewModel = await VoltarAnteriorRetornandoViewModel();

            if (viewModel != null)
            {
                if (viewModel is ContasPagarReceberFiltroViewModel)
                {
                    ((ContasPagarReceberFiltroViewModel)viewModel).CarregarParceiroSelecionado(null);
                }

                if (viewModel is AprovacaoLancamentoFiltroViewModel)
                {
                    ((AprovacaoLancamentoFiltroViewModel)viewModel).CarregarParceiroSelecionado(null);
                }
            }         
        }

        /// <summary>
        /// Navigates back first, then passes a new container holding every loaded partner, ticked
        /// or not, so the receiver has to read Selecionado to know which were chosen. ToList copies
        /// the list, so later changes to Parceiros do not alter it, though the partner objects
        /// themselves are shared.
        /// </summary>
        async void EventoSelecionarParceiro()
        {
            try
            {
                var viewModel = await VoltarAnteriorRetornandoViewModel();

                if (viewModel != null)
                {
                    ParceiroNegocio parceiro = new ParceiroNegocio();
                    parceiro.Parceiros = Parceiros.ToList();

                    if (viewModel is ContasPagarReceberFiltroViewModel)
                    {
                        ((ContasPagarReceberFiltroViewModel)viewModel).CarregarParceiroSelecionado(parceiro);
                    }                 
                    if (viewModel is AprovacaoLancamentoFiltroViewModel)
                    {
                        ((AprovacaoLancamentoFiltroViewModel)viewModel).CarregarParceiroSelecionado(parceiro);
                    }
                }
            }
            catch (Exception ex)
            {
                var erro = "Ocorreu um erro ao selecionar um Parceiro de Negócio. Por favor, entre em contato com o Suporte da Meta Tecnologia." + "\nMotivo: " + ex.Message;

                await MostrarMensagemErroEVoltarTelaAnterior(erro);
            }
        }

        #endregion
    }
}
