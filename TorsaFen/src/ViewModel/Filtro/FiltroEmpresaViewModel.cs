/*
 * Lets the user pick one company from the active companies available to the logged-in user and
 * hands that choice back to the view model returned when leaving the picker. The constructor
 * starts CarregarEmpresas at once, and because that method is async void the list fills in as
 * results arrive, possibly after the page first binds. Tapping a row runs
 * ComandoSelecionarEmpresa, which navigates back and passes the company on by testing the concrete
 * type of the returned view model. A failure while loading or selecting shows a message and leaves
 * the screen.
 */
using TorsaFen.Meta.Cliente;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.View.Filtro;
using TorsaFen.Meta.ViewModel.Financeiro;
using TorsaFen.Meta.ViewModel.Posto;
using TorsaFen.Meta.ViewModel.Principal;
using TorsaFen.Meta.ViewModel.Relatorios;
using TorsaFen.Meta.ViewModel.Relatorios.Financeiro;
using TorsaFen.Meta.ViewModel.Relatorios.InformacoesMercadorias;
using TorsaFen.Meta.ViewModel.Relatorios.VendaCombustivel;
using TorsaFen.Meta.ViewModel.Relatorios.VendaFinalizadora;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Filtro
{
    public class FiltroEmpresaViewModel : AViewModel
    {
        #region | Atributos |

        /// <summary>
        /// Created once in the constructor and then refilled in place, so anything bound to this
        /// instance sees each clear and add.
        /// </summary>
        private ObservableCollection<Empresa> empresas;

        #endregion

        #region | Propriedades |

        /// <summary>
        /// Receives the tapped Empresa as its parameter; EventoSelecionarEmpresa ignores a null
        /// one.
        /// </summary>
        public Command<Empresa> ComandoSelecionarEmpresa { get; }
        public ObservableCollection<Empresa> Empresas
        {
            get
            {
                return this.empresas;
            }
            set
            {
                this.empresas = value;
            }
        }

        #endregion  

        #region | Contrutores |

        /// <summary>
        /// The base class receives the page type this view model drives. The collection and command
        /// are set before CarregarEmpresas runs, because that method clears and fills Empresas
        /// straight away.
        /// </summary>
        public FiltroEmpresaViewModel() : base(typeof(SelecaoEmpresaPage))
        {
            empresas = new ObservableCollection<Empresa>();
            ComandoSelecionarEmpresa = new Command<Empresa>(EventoSelecionarEmpresa);
            CarregarEmpresas();
        }

        #endregion

        #region | Eventos |

        /// <summary>
        /// Started as async void from the constructor, so the constructor returns before the
        /// request finishes and nothing can await it. Every failure must be handled inside this
        /// method, which the catch does.
        /// </summary>
        async void CarregarEmpresas()
        {
            try
            {
                // Clearing first keeps a reload from doubling the list.
                Empresas.Clear();

                IUsuario usuario = Arquivo.ArquivosSistema.Instancia.ObterUsuarioLogado();
                
                // The request is scoped by the CNPJEmpresa of the logged-in user's own company
                // plus the user's Id. A null user or a null user company throws
                // NullReferenceException here, which the catch reports like a service error.
                IList<IEmpresa> empresas = await FactoryClienteRest.Instancia.Empresa.ObterTodasEmpresasAtivas(usuario.Empresa.CNPJEmpresa, usuario.Id); 

                foreach (var item in empresas)
                {
                    // Each item must be a concrete Empresa. Any other IEmpresa implementation
                    // throws InvalidCastException and ends the loop, leaving the companies added
                    // so far in the list.
                    Empresas.Add((Empresa)item);
                }
            }
            catch (Exception ex)
            {
                var erro = "Ocorreu um erro ao carregar as Empresas. Por favor, entre em contato com o Suporte da Meta Tecnologia." + "\nMotivo: " + ex.Message;

                // Shows the fixed text with the exception message appended after a line break,
                // then navigates away from the picker.
                await MostrarMensagemErroEVoltarTelaAnterior(erro);
            }
        }

        /// <summary>
        /// A null empresa does nothing: no navigation and no callback. Otherwise the page is left
        /// first, and the view model returned by VoltarAnteriorRetornandoViewModel receives the
        /// company through its own CarregarEmpresaSelecionada.
        /// </summary>
        async void EventoSelecionarEmpresa(Empresa empresa)
        {
            try
            {
                if (empresa != null)
                {
                    var viewModel = await VoltarAnteriorRetornandoViewModel();

                    // Each caller type has its own branch. A returned view model of a type not
                    // listed here receives nothing, so the selection is dropped without a message,
                    // and a new caller needs a branch of its own.
                    if (viewModel != null && viewModel is VendasTempoRealFiltroViewModel)
                    {
                        ((VendasTempoRealFiltroViewModel)viewModel).CarregarEmpresaSelecionada(empresa);
                    }
                    if (viewModel != null && viewModel is AlterarPrecosCombustiveisViewModel)
                    {
                        ((AlterarPrecosCombustiveisViewModel)viewModel).CarregarEmpresaSelecionada(empresa);
                    }
                    if (viewModel != null && viewModel is RankingPorFrentistasFiltroViewModel)
                    {
                        ((RankingPorFrentistasFiltroViewModel)viewModel).CarregarEmpresaSelecionada(empresa);
                    }
                    if (viewModel != null && viewModel is InformacoesMercadoriaFiltroViewModel)
                    {
                        ((InformacoesMercadoriaFiltroViewModel)viewModel).CarregarEmpresaSelecionada(empresa);
                    }
                    if (viewModel != null && viewModel is EstoqueCombustivelPrecisaoEncerramentoFiltroViewModel)
                    {
                        ((EstoqueCombustivelPrecisaoEncerramentoFiltroViewModel)viewModel).CarregarEmpresaSelecionada(empresa);
                    }
                    if (viewModel != null && viewModel is VendaPorFinalizadoraFiltroViewModel)
                    {
                        ((VendaPorFinalizadoraFiltroViewModel)viewModel).CarregarEmpresaSelecionada(empresa);
                    }
                    if (viewModel != null && viewModel is ProdutoCurvaABCFiltroViewModel)
                    {
                        ((ProdutoCurvaABCFiltroViewModel)viewModel).CarregarEmpresaSelecionada(empresa);
                    }
                    if (viewModel != null && viewModel is ClienteCurvaABCFiltroViewModel)
                    {
                        ((ClienteCurvaABCFiltroViewModel)viewModel).CarregarEmpresaSelecionada(empresa);
                    }
                    if (viewModel != null && viewModel is ContasPagarReceberFiltroViewModel)
                    {
                        ((ContasPagarReceberFiltroViewModel)viewModel).CarregarEmpresaSelecionada(empresa);
                    }
                    if (viewModel != null && viewModel is ClienteSemAtividadeFiltroViewModel)
                    {
                        ((ClienteSemAtividadeFiltroViewModel)viewModel).CarregarEmpresaSelecionada(empresa);
                    }
                    if (viewModel != null && viewModel is ProdutoSemGiroFiltroViewModel)
                    {
                        ((ProdutoSemGiroFiltroViewModel)viewModel).CarregarEmpresaSelecionada(empresa);
                    }
                    if (viewModel != null && viewModel is LiberacaoCreditoFiltroViewModel)
                    {
                        ((LiberacaoCreditoFiltroViewModel)viewModel).CarregarEmpresaSelecionada(empresa);
                    }
                    if (viewModel != null && viewModel is ProjecaoVendaFiltroViewModel)
                    {
                        ((ProjecaoVendaFiltroViewModel)viewModel).CarregarEmpresaSelecionada(empresa);
                    }
                    if (viewModel != null && viewModel is VendaDeMercadoriaFiltroViewModel)
                    {
                        ((VendaDeMercadoriaFiltroViewModel)viewModel).CarregarEmpresaSelecionada(empresa);
                    }
                    // This is the only awaited call in the chain, so a failure inside
                    // MasterViewModel's load reaches the catch below. The other calls are made
                    // without await.
                    if (viewModel != null && viewModel is MasterViewModel)
                    {
                        await ((MasterViewModel)viewModel).CarregarEmpresaSelecionada(empresa);
                    }
                    if (viewModel != null && viewModel is VendaCombustivelFiltroViewModel)
                    {
                        ((VendaCombustivelFiltroViewModel)viewModel).CarregarEmpresaSelecionada(empresa);
                    }
                    if (viewModel != null && viewModel is ConferenciaTurnoFiltroViewModel)
                    {
                        ((ConferenciaTurnoFiltroViewModel)viewModel).CarregarEmpresaSelecionada(empresa);
                    }
                    if (viewModel != null && viewModel is AprovacaoLancamentoFiltroViewModel)
                    {
                        ((AprovacaoLancamentoFiltroViewModel)viewModel).CarregarEmpresaSelecionada(empresa);
                    }
                }
            }
            catch (Exception ex)
            {
                var erro = "Ocorreu um erro ao selecionar uma Empresa. Por favor, entre em contato com o Suporte da Meta Tecnologia." + "\nMotivo: " + ex.Message;

                await MostrarMensagemErroEVoltarTelaAnterior(erro);
            }
        }

        #endregion
    }
}
