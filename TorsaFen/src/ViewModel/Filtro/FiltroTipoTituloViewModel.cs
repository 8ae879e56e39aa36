/*
 * View model for a multi-select list of title types. CarregarTipoTirulo fills TiposTitulo from one
 * of three fixed lists, chosen by a description string, and restores ticks from an earlier
 * selection. It also hooks every item so the computed SelecionarTodos value is re-announced
 * whenever an item changes. ComandoSelecionarTipoTitulo gathers the ticked items into one
 * TipoTitulo and passes it to the view model returned by VoltarAnteriorRetornandoViewModel;
 * ComandoLimpar passes null instead.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.ViewModel.Filtro;
using Xamarin.Forms;
using TorsaFen.Meta.Modelo.Enumerable;
using TorsaFen.Meta.Utilitarios.Extensions;
using System;
using TorsaFen.Meta.ViewModel.Financeiro;

namespace TorsaFen.Meta.ViewModel.Filtro
{
    public class FiltroTipoTituloViewModel : AViewModel
    {
        private ObservableCollection<TipoTitulo> tiposTitulo;

        /// <summary>
        /// False on an empty list, so the "select all" box is never shown ticked when there is
        /// nothing to select. Setting it to another value than it reads changes every item, and each
        /// change raises the item events hooked up while loading.
        /// </summary>
        public bool SelecionarTodos
        {
            get
            {
                if (TiposTitulo.Count == 0)
                    return false;

                foreach (var item in TiposTitulo)
                {
                    if (!item.Selecionado)
                        return false;
                }

                return true;
            }
            set
            {
                // Comparing with the getter makes a repeated set of the same value do nothing,
                // e.g. setting true while every item is already ticked touches no item.
                if (value == SelecionarTodos)
                    return;

                // With some items ticked, setting false unticks all of them and setting true ticks
                // all of them.
                foreach (var item in TiposTitulo)
                    item.Selecionado = value;
            }
        }

        public Command ComandoSelecionarTipoTitulo
        {
            get;
            set;
        }

        public ObservableCollection<TipoTitulo> TiposTitulo { get => tiposTitulo; set => tiposTitulo = value; }

        public FiltroTipoTituloViewModel() : base(typeof(Meta.View.Filtro.SelecaoTipoTituloPage))
        {
            TiposTitulo = new ObservableCollection<TipoTitulo>();

            // ComandoLimpar is inherited from the base class; here it is bound to the clear
            // action.
            ComandoLimpar = new Command(EventoLimparTodos);

            ComandoSelecionarTipoTitulo = new Command(EventoSelecionarTipoTitulo);
        }

        /// <summary>
        /// tipoTitulo is an earlier selection whose ListaTitulo carries the ticked items. Matching
        /// is by Id, so the item with Id 12 takes the Selecionado value of the entry with Id 12 in
        /// that list. With no earlier selection, each item keeps the Selecionado value it was
        /// created with.
        /// </summary>
        public async void CarregarTipoTirulo(string descricao, TipoTitulo tipoTitulo = null)
        {
            try
            {
                // Clearing first makes a repeat call replace the list instead of appending to it.
                TiposTitulo.Clear();

                // The sequence is built with yield, so each call creates fresh objects; ticks from
                // a previous load survive only through tipoTitulo.
                foreach (var item in ObterTodosTiposTitulo(descricao))
                {
                    if (tipoTitulo != null && tipoTitulo.ListaTitulo != null)
                    {
                        TipoTitulo tituloSelecionado = tipoTitulo.ListaTitulo.FirstOrDefault(x => x.Id == item.Id);

                        if (tituloSelecionado != null)
                            item.Selecionado = tituloSelecionado.Selecionado;
                    }

                    // SelecionarTodos has no backing field to raise its own change from, so every
                    // item change re-announces it for bindings to read again.
                    item.PropertyChanged += (sender, e) =>
                    {
                        OnPropertyChanged(nameof(SelecionarTodos));
                    };
                    TiposTitulo.Add(item);
                }

                // Raised once after the refill, on top of the per-Add collection events.
                OnPropertyChanged(nameof(TiposTitulo));
            }
            catch (OperationCanceledException)
            {
                // A cancelled operation gets an information alert instead of
                // MostrarMensagemErroEVoltarTelaAnterior.
                await App.Current.MainPage.DisplayAlert("Informação", "Desculpe, esta funcionalidade não esta disponível para a sua versão do Exemplar Server Global", "ENTENDI");
            }
            catch (Exception ex)
            {
                string mensagemErro = "Ocorreu um erro ao carregar os Tipos de Título. Por favor, entre em contato com o Suporte da Exemplar Sistemas.\n" +
                    $"Motivo: {ex.Message}";
                await MostrarMensagemErroEVoltarTelaAnterior(mensagemErro);
            }
        }

        public IEnumerable<TipoTitulo> ObterTodosTiposTitulo(string descricao)
        {
            // Matching is exact and case-sensitive: "A RECEBER" and "APROVACAO" pick their own
            // lists, and any other string, including null, gets the A PAGAR list.
            switch (descricao)
            {
                case "A RECEBER":
                    // A RECEBER
                    return ObterTodosTiposTituloAReceber();

                case "APROVACAO":
                    //Aprovação de Lançamento
                    return ObterTodosTiposAprovacaoLancamento();

                default:
                    //A PAGAR
                    return ObterTodosTiposTituloAPagar();
            }
        }

        /// <summary>
        /// Ids do not come in ascending order; 35 and 12 also appear in the A PAGAR list, so a
        /// selection restored by Id can match items in either list.
        /// </summary>
        private IEnumerable<TipoTitulo> ObterTodosTiposTituloAReceber()
        {
            yield return new TipoTitulo()
            {
                Id = 0,
                Descricao = "PRAZO",
                Tipo = ETipoTitulo.Prazo
            };
            yield return new TipoTitulo()
            {
                Id = 1,
                Descricao = "CARTÃO",
                Tipo = ETipoTitulo.Cartao
            };
            yield return new TipoTitulo()
            {
                Id = 3,
                Descricao = "CHEQUE RECEBIDO",
                Tipo = ETipoTitulo.ChequeParceiroRecebido
            };
            yield return new TipoTitulo()
            {
                Id = 20,
                Descricao = "ADIANTAMENTO SALARIAL",
                Tipo = ETipoTitulo.AdiantamentoSalarial
            };
            yield return new TipoTitulo()
            {
                Id = 31,
                Descricao = "EMPRESA A RECEBER",
                Tipo = ETipoTitulo.EmpresaAReceber
            };
            yield return new TipoTitulo()
            {
                Id = 33,
                Descricao = "RECEBIMENTO GENÉRICO",
                Tipo = ETipoTitulo.RecebimentoGenerico
            };
            yield return new TipoTitulo()
            {
                Id = 41,
                Descricao = "PRAZO (CARTA-FRETE)",
                Tipo = ETipoTitulo.PrazoCartaFrete
            };
            yield return new TipoTitulo()
            {
                Id = 35,
                Descricao = "VALE BRINDE",
                Tipo = ETipoTitulo.ValeBrindeEmitido
            };
            yield return new TipoTitulo()
            {
                Id = 12,
                Descricao = "REQUISIÇÃO",
                Tipo = ETipoTitulo.Requisicao
            };
        }

        /// <summary>
        /// Public, unlike the other two lists; ObterTodosTiposTitulo also uses it for any
        /// description it does not match.
        /// </summary>
        public IEnumerable<TipoTitulo> ObterTodosTiposTituloAPagar()
        {
            yield return new TipoTitulo()
            {
                Id = 7,
                Descricao = "CHEQUE EMPRESA/CHEQUE-TROCO",
                Tipo = ETipoTitulo.ChequeTrocoUtilizado
            };
            yield return new TipoTitulo()
            {
                Id = 16,
                Descricao = "COMISSÃO",
                Tipo = ETipoTitulo.Comissao
            };
            yield return new TipoTitulo()
            {
                Id = 18,
                Descricao = "FORNECEDORES",
                Tipo = ETipoTitulo.BoletoFornecedor
            };
            yield return new TipoTitulo()
            {
                Id = 19,
                Descricao = "SALÁRIO A PAGAR",
                Tipo = ETipoTitulo.SalarioPagar
            };
            yield return new TipoTitulo()
            {
                Id = 21,
                Descricao = "DESPESA RECONHECIDA",
                Tipo = ETipoTitulo.DespesaReconhecida
            };
            yield return new TipoTitulo()
            {
                Id = 30,
                Descricao = "EMPRESA A PAGAR",
                Tipo = ETipoTitulo.EmpresaAPagar
            };
            yield return new TipoTitulo()
            {
                Id = 32,
                Descricao = "PAGAMENTO GENÉRICO",
                Tipo = ETipoTitulo.PagamentoGenerico
            };
            yield return new TipoTitulo()
            {
                Id = 35,
                Descricao = "VALE BRINDE",
                Tipo = ETipoTitulo.ValeBrindeEmitido
            };
            yield return new TipoTitulo()
            {
                Id = 12,
                Descricao = "REQUISIÇÃO",
                Tipo = ETipoTitulo.Requisicao
            };
        }

        /// <summary>
        /// Shares Ids 18, 7 and 12 with the A PAGAR list and adds 37, 25, 22 and 17.
        /// </summary>
        private IEnumerable<TipoTitulo> ObterTodosTiposAprovacaoLancamento()
        {
            yield return new TipoTitulo()
            {
                Id = 18,
                Descricao = "FORNECEDORES",
                Tipo = ETipoTitulo.BoletoFornecedor
            };
            yield return new TipoTitulo()
            {
                Id = 7,
                Descricao = "CHEQUE EMPRESA/CHEQUE-TROCO",
                Tipo = ETipoTitulo.ChequeTrocoUtilizado
            };
            yield return new TipoTitulo()
            {
                Id = 37,
                Descricao = "PAGAMENTO ANTECIPADO",
                Tipo = ETipoTitulo.PagamentoAntecipado
            };
            yield return new TipoTitulo()
            {
                Id = 25,
                Descricao = "PAGAMENTO CONTA CONCILIADA",
                Tipo = ETipoTitulo.PagamentoContaConciliadaCredito
            };
            yield return new TipoTitulo()
            {
                Id = 22,
                Descricao = "PAGAMENTO DINHEIRO",
                Tipo = ETipoTitulo.PagamentoDinheiro
            };
            yield return new TipoTitulo()
            {
                Id = 12,
                Descricao = "REQUISIÇÃO",
                Tipo = ETipoTitulo.Requisicao
            };
            yield return new TipoTitulo()
            {
                Id = 17,
                Descricao = "TROCO DINHEIRO",
                Tipo = ETipoTitulo.TrocoDinheiro
            };
        }

        private async void EventoLimparTodos()
        {
            var viewModelAnterior = await VoltarAnteriorRetornandoViewModel();

            // Only a ContasPagarReceberDetalhesResultadoViewModel is told to clear, by receiving
            // null; any other returned view model, AprovacaoLancamentoFiltroViewModel included,
            // gets no call.
            if (viewModelAnterior != null)
            {
                if (viewModelAnterior is Relatorios.Financeiro.ContasPagarReceberDetalhesResultadoViewModel)
                    ((Relatorios.Financeiro.ContasPagarReceberDetalhesResultadoViewModel)viewModelAnterior).CarregarTipoTitulosSelecionada(null);
            }
        }

        private async void EventoSelecionarTipoTitulo()
        {
            try
            {
                var viewModelAnterior = await VoltarAnteriorRetornandoViewModel();

                if (viewModelAnterior != null)
                {
                    // Stays null when nothing is ticked, so the previous screen receives the same
                    // value ComandoLimpar sends.
                    TipoTitulo tipoTitulo = null;
                    var selecionado = TiposTitulo.Where(x => x.Selecionado).ToList();

                    // Several ticks are combined into a new TipoTitulo with no Id or Tipo set
                    // here. Its Descricao joins the names, e.g. "PRAZO, CARTÃO" when those two are
                    // ticked.
                    if (selecionado.Count > 1)
                    {
                        tipoTitulo = new TipoTitulo();
                        tipoTitulo.ListaTitulo = selecionado;
                        tipoTitulo.Descricao = string.Join(", ", selecionado.Select(x => x.Descricao));
                    }

                    // A single tick reuses that item itself, with a ListaTitulo holding only it.
                    // Both shapes therefore expose the ticked items through ListaTitulo, which a
                    // later CarregarTipoTirulo reads to restore them.
                    if (selecionado.Count == 1)
                    {
                        tipoTitulo = selecionado.FirstOrDefault();
                        tipoTitulo.ListaTitulo = selecionado;
                    }

                    // These are type checks, not casts, so a view model of neither type receives
                    // nothing and no exception is raised.
                    if (viewModelAnterior is Relatorios.Financeiro.ContasPagarReceberDetalhesResultadoViewModel)
                        ((Relatorios.Financeiro.ContasPagarReceberDetalhesResultadoViewModel)viewModelAnterior).CarregarTipoTitulosSelecionada(tipoTitulo);

                    if (viewModelAnterior is AprovacaoLancamentoFiltroViewModel)
                        ((AprovacaoLancamentoFiltroViewModel)viewModelAnterior).CarregarTipoTitulosSelecionada(tipoTitulo);

                }
            }
            catch (Exception ex)
            {
                string mensagemErro = "Ocorreu um erro ao selecionar um Tipo de Título. Por favor, entre em contato com o Suporte da Exemplar Sistemas.\n" +
                    $"Motivo: {ex.Message}";
                await MostrarMensagemErroEVoltarTelaAnterior(mensagemErro);
            }
        }
    }
}
