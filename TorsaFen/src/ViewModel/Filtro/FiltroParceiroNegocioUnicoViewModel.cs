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
    /// <summary>
    /// Single-choice partner picker. Each tap returns at once; the Selecionado flags are not read
    /// when returning.
    /// </summary>
    public class FiltroParceiroNegocioUnicoViewModel : AViewModel
    {
        #region | Atributos |

        private ObservableCollection<ParceiroNegocio> parceiros;

        #endregion

        #region | Propriedades |

        /// <summary>
        /// Derived from the items' Selecionado flags and never stored.
        /// </summary>
        public bool SelecionarTodos
        {
            get
            {
                // An empty list reports false here, so the select-all box stays unticked when
                // nothing has loaded.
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
                // Unlike the multi-choice picker, the setter has no early return, so it writes
                // every item even when the value already matches.
                foreach (var item in this.Parceiros)
                {
                    item.Selecionado = value;
                }
            }
        }
        public Command<ParceiroNegocio> ComandoSelecionarParceiroNegocio { get; set; }      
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

        public FiltroParceiroNegocioUnicoViewModel() : base(typeof(SelecaoParceiroNegocioUnicoPage))
        {
            parceiros = new ObservableCollection<ParceiroNegocio>();
            ComandoSelecionarParceiroNegocio = new Command<ParceiroNegocio>(EventoSelecionarParceiro);
        }

        #endregion

        #region | Metodos |

        /// <summary>
        /// The parceiro argument is never read. Unlike the multi-choice picker, no earlier
        /// selection is restored.
        /// </summary>
        public async void CarregarParceiros(IEmpresa empresa, ParceiroNegocio parceiro)
        {
            try
            {
                this.Parceiros.Clear();

                var parceiros = await FactoryClienteRest.Instancia.ParceiroNegocio.ObterParceirosPelaEmpresa(empresa.IdEmpresa);
                if (parceiros != null)
                {
                    foreach (var item in parceiros.OrderBy(x => x.NomeRazao))
                    {
                        this.Parceiros.Add(item);
                    }

                    // This Id 0 entry is handed back on a tap like any real partner.
                    this.Parceiros.Insert(0, new ParceiroNegocio() { Id = 0, NomeRazao = "TODOS" });
                }

                // Raised by hand because the Parceiros setter does not notify.
                OnPropertyChanged(nameof(this.Parceiros));
            }
            catch (Exception ex)
            {
                string erro = "Ocorreu um erro ao carregar os Parceiros. Por favor, entre em contato com o Suporte da Meta Tecnologia.";

                erro += "\nMotivo: " + ex.Message;

                await MostrarMensagemErroEVoltarTelaAnterior(erro);
            }
        }

        async void EventoSelecionarParceiro(ParceiroNegocio parceiro)
        {
            try
            {
                // There is no null check before this, so a null tap still navigates back and
                // passes null to the target.
                var viewModel = await VoltarAnteriorRetornandoViewModel();

                if (viewModel != null)
                {                  
                    // Any other calling screen is left unchanged after the navigation.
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
