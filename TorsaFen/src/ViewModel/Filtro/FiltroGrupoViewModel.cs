/*
 * Lists the product groups of a given company and returns the tapped group to the view model
 * returned on leaving the page. The constructor only creates the empty collection and the command;
 * the caller must call CarregarGrupos with a company to fill the list. Selecting a group navigates
 * back and passes it on when the returned view model is InformacoesMercadoriaFiltroViewModel or
 * VendaDeMercadoriaFiltroViewModel. A load or selection failure shows an error and leaves the
 * screen.
 */
using TorsaFen.Meta.Cliente;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.View.Filtro;
using TorsaFen.Meta.ViewModel.Relatorios.InformacoesMercadorias;
using TorsaFen.Meta.ViewModel.Relatorios.VendaFinalizadora;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Filtro
{
    public class FiltroGrupoViewModel : AViewModel
    {
        #region | Atributos |

        private ObservableCollection<Grupo> grupos;

        #endregion

        #region | Propriedades |

        public Command<Grupo> ComandoSelecionarGrupo { get; }
        public ObservableCollection<Grupo> Grupos
        {
            get
            {
                return this.grupos;
            }
            set
            {
                this.grupos = value;
            }
        }

        #endregion

        #region | Construtores |

        /// <summary>
        /// Unlike the company picker, nothing is loaded here, so the list stays empty until
        /// CarregarGrupos is called.
        /// </summary>
        public FiltroGrupoViewModel() : base(typeof(SelecaoGrupoPage))
        {
            grupos = new ObservableCollection<Grupo>();
            ComandoSelecionarGrupo = new Command<Grupo>(EventoSelecionarGrupo);
        }

        #endregion

        #region | Metodos |

        /// <summary>
        /// Declared async void, so the caller cannot await completion. A null empresa throws
        /// NullReferenceException inside the try and is reported like any service error.
        /// </summary>
        public async void CarregarGrupos(IEmpresa empresa)
        {
            try
            {
                this.Grupos.Clear();

                var grupos = await FactoryClienteRest.Instancia.Grupo.ObterTodosGruposPorEmpresa(empresa.IdEmpresa);

                foreach (var item in grupos)
                {
                    // An item that is not a concrete Grupo throws InvalidCastException, which ends
                    // the load and leaves the groups added so far in the list.
                    this.Grupos.Add((Grupo)item);
                }

                // Raises a change for the Grupos property itself, on top of the collection's own
                // per-item add notifications.
                OnPropertyChanged(nameof(this.Grupos));
            }
            catch (Exception ex)
            {
                var erro = "Ocorreu um erro ao carregar os Grupos. Por favor, entre em contato com o Suporte da Meta Tecnologia." + "\nMotivo: " + ex.Message;

                await MostrarMensagemErroEVoltarTelaAnterior(erro);
            }
        }

        /// <summary>
        /// Navigates back and passes null instead of a group, handling only the same two caller
        /// types as a selection.
        /// </summary>
        async void EventoLimparTodos()
        {
            var viewModel = await VoltarAnteriorRetornandoViewModel();

            if (viewModel != null)
            {
                if (viewModel is InformacoesMercadoriaFiltroViewModel)
                {
                    ((InformacoesMercadoriaFiltroViewModel)viewModel).CarregarGrupoSelecionada(null);
                }
                if (viewModel is VendaDeMercadoriaFiltroViewModel)
                {
                    ((VendaDeMercadoriaFiltroViewModel)viewModel).CarregarGrupoSelecionada(null);
                }
                
            }          
        }

        async void EventoSelecionarGrupo(Grupo grupo)
        {
            try
            {
                // With no group bound to the tap, nothing happens and the page stays open.
                if (grupo != null)
                {
                    var viewModel = await VoltarAnteriorRetornandoViewModel();

                    if (viewModel != null)
                    {
                        if (viewModel is InformacoesMercadoriaFiltroViewModel)
                        {
                            ((InformacoesMercadoriaFiltroViewModel)viewModel).CarregarGrupoSelecionada(grupo);
                        }
                        if (viewModel is VendaDeMercadoriaFiltroViewModel)
                        {
                            ((VendaDeMercadoriaFiltroViewModel)viewModel).CarregarGrupoSelecionada(grupo);
                        }                        
                    }

                }      
            }
            catch (Exception ex)
            {             
                var erro = "Ocorreu um erro ao selecionar um Grupo. Por favor, entre em contato com o Suporte da Meta Tecnologia." + "\nMotivo: " + ex.Message;

                await MostrarMensagemErroEVoltarTelaAnterior(erro);
            }
        }

        #endregion
    }
}
