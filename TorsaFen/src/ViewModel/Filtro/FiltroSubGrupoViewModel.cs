/*
 * Lists the subgroups of one company and group as a multi-select list and returns the choice to
 * InformacoesMercadoriaFiltroViewModel or VendaDeMercadoriaFiltroViewModel. The caller fills the
 * list through CarregarSubGrupos and can pass the previous choice so its ticks are restored by Id.
 * A select-all command copies SelecionadoTodos onto every item. The confirm command folds the
 * ticked items into one SubGrupo value: null for none, the item itself for one, and a combined
 * entry for several. The clear command sends null.
 */
using TorsaFen.Meta.Cliente;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.View.Filtro;
using TorsaFen.Meta.ViewModel.Financeiro;
using TorsaFen.Meta.ViewModel.Relatorios.InformacoesMercadorias;
using TorsaFen.Meta.ViewModel.Relatorios.VendaFinalizadora;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Filtro
{
    public class FiltroSubGrupoViewModel : AViewModel
    {
        #region | Atributos |

        private ObservableCollection<SubGrupo> subGrupos;

        #endregion

        #region | Propriedades |

        /// <summary>
        /// A plain flag with no change notification. It is read only when ComandoSelecionarTodos
        /// runs, so its value at that moment decides whether every item is ticked or unticked.
        /// </summary>
        public Boolean SelecionadoTodos { get; set; }
        public ICommand ComandoSelecionarTodos { get; set; }

        /// <summary>
        /// Reads the base IsNotBusy on each get; no separate notification for this name is raised
        /// here.
        /// </summary>
        public bool IsNotBusySelectAll => IsNotBusy;
        public ICommand ComandoSelecionarSubGrupo { get; set; }
        public ObservableCollection<SubGrupo> SubGrupos
        {
            get
            {
                return this.subGrupos;
            }
            set
            {
                this.subGrupos = value;
            }
        }

        #endregion

        #region | Construtores |

        public FiltroSubGrupoViewModel() : base(typeof(SelecaoSubGrupoPage))
        {
            subGrupos = new ObservableCollection<SubGrupo>();
            ComandoLimpar = new Command(EventoLimparTodos);
            ComandoSelecionarTodos = new Command(EventoSelecionarTodos);
            ComandoSelecionarSubGrupo = new Command(EventoSelecionarSubGrupo);
        }

        #endregion

        #region | Metodos |

        /// <summary>
        /// subGrupo is the earlier choice, and its ListaSubGrupos, not the object itself, supplies
        /// the ticks. A null empresa or grupo throws inside the try and is reported as a load
        /// error.
        /// </summary>
        async public void CarregarSubGrupos(IEmpresa empresa, IGrupo grupo, SubGrupo subGrupo = null)
        {
            try
            {
                this.SubGrupos.Clear();

                var subGrupos = await FactoryClienteRest.Instancia.SubGrupo.ObterTodosSubGruposPorEmpresa(empresa.IdEmpresa, grupo.Id);

                foreach (var item in subGrupos)
                {

                    var subGrupoModelo = (SubGrupo)item;
                    if (subGrupo != null && subGrupo.ListaSubGrupos != null)
                    {
                        var selecao = subGrupo.ListaSubGrupos.FirstOrDefault(x => x.Id == item.Id);
                        if (selecao != null)
                        {
                            // Only matching Ids are updated, so subgroups new to this load keep
                            // the flag the service returned.
                            subGrupoModelo.Selecionado = selecao.Selecionado;
                        }
                    }
                    this.SubGrupos.Add(subGrupoModelo);
                }

                OnPropertyChanged(nameof(this.SubGrupos));
            }
            catch (OperationCanceledException)
            {
                await App.Current.MainPage.DisplayAlert("Informação", "Desculpe, esta funcionalidade não esta disponível para a sua versão do Meta Server Global", "ENTENDI");
            }
            catch (Exception ex)
            {
                var erro = "Ocorreu um erro ao carregar os Sub-Grupos. Por favor, entre em contato com o Suporte da Meta Tecnologia." + "\nMotivo: " + ex.Message;

                await MostrarMensagemErroEVoltarTelaAnterior(erro);
            }
        }

        /// <summary>
        /// Removes every item and re-adds each one after setting its flag, so the collection raises
        /// remove and add events and bound rows are rebuilt with the new tick state. The snapshot
        /// is taken before Clear so the items are still at hand to re-add.
        /// </summary>
        void EventoSelecionarTodos()
        {
            var lista = this.SubGrupos.ToList();
            try
            {
                this.SubGrupos.Clear();
                foreach (var item in lista)
                {
                    item.Selecionado = SelecionadoTodos;
                    this.SubGrupos.Add(item);
                }
            }
            catch (Exception)
            {
                foreach (var item in lista)
                {
                    this.SubGrupos.Add(item);
                }
            }
            finally
            {
                // Raised whether or not the loop failed.
                OnPropertyChanged(nameof(this.SubGrupos));
            }
        }

        async void EventoLimparTodos()
        {
            var viewModel = await VoltarAnteriorRetornandoViewModel();

            if (viewModel != null)
            {
                if (viewModel is InformacoesMercadoriaFiltroViewModel)
                {
                    ((InformacoesMercadoriaFiltroViewModel)viewModel).CarregarSubGrupoSelecionada(null);
                }
                if (viewModel is VendaDeMercadoriaFiltroViewModel)
                {
                    ((VendaDeMercadoriaFiltroViewModel)viewModel).CarregarSubGrupoSelecionada(null);
                }
                
            }
        }

        /// <summary>
        /// With none ticked the caller gets null, the same as clearing. With one ticked, the item
        /// itself is passed after its ListaSubGrupos is pointed at a one-item list holding itself.
        /// With two ticked, say A and B, a new SubGrupo named "A, B" carries both in
        /// ListaSubGrupos.
        /// </summary>
        async void EventoSelecionarSubGrupo()
        {
            try
            {
                var viewModel = await VoltarAnteriorRetornandoViewModel();

                if (viewModel != null)
                {
                    SubGrupo subGrupoSelecionado = null;
                    // Only ticked items travel back, unlike the partner picker, which sends its
                    // whole list.
                    var lista = this.SubGrupos.Where(x => x.Selecionado).ToList();

                    if (lista.Count > 1)
                    {
                        subGrupoSelecionado = new SubGrupo();
                        subGrupoSelecionado.ListaSubGrupos = lista;
                        subGrupoSelecionado.Nome = string.Join(", ", lista.Select(x => x.Nome));
                    }
                    if (lista.Count == 1)
                    {
                        subGrupoSelecionado = lista.FirstOrDefault();
                        subGrupoSelecionado.ListaSubGrupos = lista;
                    }

                    if (viewModel is InformacoesMercadoriaFiltroViewModel)
                    {
                        ((InformacoesMercadoriaFiltroViewModel)viewModel).CarregarSubGrupoSelecionada(subGrupoSelecionado);
                    }
                    if (viewModel is VendaDeMercadoriaFiltroViewModel)
                    {
                        ((VendaDeMercadoriaFiltroViewModel)viewModel).CarregarSubGrupoSelecionada(subGrupoSelecionado);
                    }

                }
            }
            catch (Exception ex)
            {
                var erro = "Ocorreu um erro ao selecionar um Sub-Grupo. Por favor, entre em contato com o Suporte da Meta Tecnologia." + "\nMotivo: " + ex.Message;

                await MostrarMensagemErroEVoltarTelaAnterior(erro);
            }
        }

        #endregion
    }
}
