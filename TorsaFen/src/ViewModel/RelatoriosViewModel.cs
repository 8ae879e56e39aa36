/*
 * Backs the reports menu: the constructor fills a list of fourteen OpcaoMenuPrincipal entries,
 * each pairing a filter view model type with a title, description and image path. When an entry is
 * chosen, ComandoMostraOpcao receives it as the command parameter, asks the inherited
 * ValidarPermissaoDeAcesso whether that view model type may be opened, and navigates to it only on
 * a true answer. Two further commands open the about and configuration screens directly, without
 * that check.
 */
using System;
using System.Collections.ObjectModel;
using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Utilitarios;
using TorsaFen.Meta.View;
using TorsaFen.Meta.Utilitarios.Extensions;
using TorsaFen.Meta.ViewModel.Relatorios;
using TorsaFen.Meta.ViewModel.Relatorios.Financeiro;
using TorsaFen.Meta.ViewModel.Relatorios.InformacoesMercadorias;
using TorsaFen.Meta.ViewModel.Relatorios.VendaCombustivel;
using TorsaFen.Meta.ViewModel.Relatorios.VendaFinalizadora;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel
{
    public class RelatoriosViewModel : AViewModel
    {
        /// <summary>
        /// The property setter assigns this field without raising PropertyChanged; changes reach a
        /// bound view through the collection's own Add and Remove notifications.
        /// </summary>
        private ObservableCollection<OpcaoMenuPrincipal> opcoesMenuPrincipal;

        public ObservableCollection<OpcaoMenuPrincipal> OpcoesMenuPrincipal
        {
            get => opcoesMenuPrincipal;
            set => opcoesMenuPrincipal = value;
        }

        /// <summary>
        /// Each command is built with an Action&lt;object&gt; handler, so the bound parameter
        /// arrives as object; ComandoMostraOpcao expects an OpcaoMenuPrincipal.
        /// </summary>
        public Command ComandoMostraOpcao { get; }
        public Command ComandoMostraConfiguracao { get; }
        public Command ComandoMostraSobre { get; }

        public RelatoriosViewModel() : base(typeof(RelatoriosPage))
        {
            ComandoMostraOpcao = new Command(ExecuteMostrarOpcao);
            ComandoMostraSobre = new Command(ExecuteMostrarSobre);
            ComandoMostraConfiguracao = new Command(ExecuteMostrarConfiguracao);

            // The collection keeps insertion order, so the sequence of Add calls below sets the
            // order of the entries; several entries share the same image file.
            opcoesMenuPrincipal = new ObservableCollection<OpcaoMenuPrincipal>();

            // ViewModel holds the type that ExecuteMostrarOpcao checks for permission and then
            // passes to Navegar; Nome and Descricao are display text and CaminhoImagem names an
            // image file.
            opcoesMenuPrincipal.Add(new OpcaoMenuPrincipal
            {
                ViewModel = typeof(ConferenciaTurnoFiltroViewModel),
                Nome = "Conferência de Turno",
                Descricao = "Relatório que mostra todo o movimento de um turno.",
                CaminhoImagem = "biIcon.png"
            });

            opcoesMenuPrincipal.Add(new OpcaoMenuPrincipal
            {
                ViewModel = typeof(ContasPagarReceberFiltroViewModel),
                Nome = "Contas a Pagar e Receber",
                Descricao = "Gráfico comparativo entre contas a Pagar e contas a Receber.",
                CaminhoImagem = "alteracaoPrecos.png"
            });

            opcoesMenuPrincipal.Add(new OpcaoMenuPrincipal
            {
                ViewModel = typeof(ClienteCurvaABCFiltroViewModel),
                Nome = "Curva ABC Parceiro",
                Descricao = "Parceiros de Negócio classificados por mais ou menos compras",
                CaminhoImagem = "alteracaoPrecos.png"
            });

            opcoesMenuPrincipal.Add(new OpcaoMenuPrincipal
            {
                ViewModel = typeof(ProdutoCurvaABCFiltroViewModel),
                Nome = "Curva ABC Produto",
                Descricao = "Produtos classificados por mais ou menos vendidos",
                CaminhoImagem = "biIcon.png"
            });

            opcoesMenuPrincipal.Add(new OpcaoMenuPrincipal
            {
                ViewModel = typeof(EstoqueCombustivelPrecisaoEncerramentoFiltroViewModel),
                Nome = "Estoque de Combustível",
                Descricao = "Estoque de Combustíveis com Precisão de Encerramento",
                CaminhoImagem = "estoqueCombustivel.png"
            });

            opcoesMenuPrincipal.Add(new OpcaoMenuPrincipal
            {
                ViewModel = typeof(InformacoesMercadoriaFiltroViewModel),
                Nome = "Informações de Mercadoria",
                Descricao = "Informações de Compra e Venda de Mercadoria",
                CaminhoImagem = "ultimosPrecosCompra.png"
            });

            opcoesMenuPrincipal.Add(new OpcaoMenuPrincipal
            {
                ViewModel = typeof(ClienteSemAtividadeFiltroViewModel),
                Nome = "Parceiro Sem Movimentação",
                Descricao = "Parceiros de Negócio sem Movimentação no Período  ",
                CaminhoImagem = "clienteSemLimite.png"
            });

            opcoesMenuPrincipal.Add(new OpcaoMenuPrincipal
            {
                ViewModel = typeof(ProdutoSemGiroFiltroViewModel),
                Nome = "Produto Sem Giro",
                Descricao = "Produtos Sem Movimentação no Período",
                CaminhoImagem = "ultimosPrecosCompra.png"
            });

            opcoesMenuPrincipal.Add(new OpcaoMenuPrincipal
            {
                ViewModel = typeof(ProjecaoVendaFiltroViewModel),
                Nome = "Projeção de Venda X Lucratividade",
                Descricao = "Projeção de Venda X Lucratividade. Baseado no Relatório 364 da retaguarda.",
                CaminhoImagem = "biIcon.png"
            });

            opcoesMenuPrincipal.Add(new OpcaoMenuPrincipal
            {
                ViewModel = typeof(RankingPorFrentistasFiltroViewModel),
                Nome = "Ranking de Frentistas",
                Descricao = "Ranking de Frentistas",
                CaminhoImagem = "rankingFrentista.png"
            });

            opcoesMenuPrincipal.Add(new OpcaoMenuPrincipal
            {
                ViewModel = typeof(VendaDeMercadoriaFiltroViewModel),
                Nome = "Vendas de Mercadoria",
                Descricao = "Relatório que mostra as venda de mercadoria por Sub-Grupo",
                CaminhoImagem = "alteracaoPrecos.png"
            });

            opcoesMenuPrincipal.Add(new OpcaoMenuPrincipal
            {
                ViewModel = typeof(VendasTempoRealFiltroViewModel),
                Nome = "Vendas em Tempo Real",
                Descricao = "Combustíveis em Tempo Real",
                CaminhoImagem = "vendasTempoReal.png"
            });

            opcoesMenuPrincipal.Add(new OpcaoMenuPrincipal
            {
                ViewModel = typeof(VendaPorFinalizadoraFiltroViewModel),
                Nome = "Venda por Finalizadora",
                Descricao = "Vendas por Período Agrupado por Finalizadora",
                CaminhoImagem = "alteracaoPrecos.png"
            });

            // Last entry added; a report becomes reachable from this menu only through an entry
            // here carrying its filter view model type.
            opcoesMenuPrincipal.Add(new OpcaoMenuPrincipal
            {
                ViewModel = typeof(VendaCombustivelFiltroViewModel),
                Nome = "Venda de Combustível",
                Descricao = "Vendas de Combustível agrupado pelo Frentista/Finalizadora",
                CaminhoImagem = "vendasTempoReal.png"
            });
        }        

        /// <summary>
        /// Converts the parameter with as, so anything that is not an OpcaoMenuPrincipal becomes
        /// null and the following property access throws; the catch turns that, and any permission
        /// or navigation error, into an alert showing the exception message.
        /// </summary>
        private async void ExecuteMostrarOpcao(object opcao)
        {
            try
            {
                var opcaoSelecionada = opcao as OpcaoMenuPrincipal;

                // The permission check runs before navigation with the same type; a false result
                // leaves the user on the menu and nothing further happens here.
                var permitirAcesso = await ValidarPermissaoDeAcesso(opcaoSelecionada.ViewModel);

                if (permitirAcesso)
                {
                    await Navegar(opcaoSelecionada.ViewModel);
                }
            }
            catch (Exception e)
            {
                await Application.Current.MainPage.DisplayAlert("Erro no Menu", e.Message, "ENTENDI");
            }
        }

        /// <summary>
        /// Ignores its parameter and navigates straight to SobreViewModel, with no permission check
        /// and no try/catch of its own.
        /// </summary>
        private async void ExecuteMostrarSobre(object s)
        {
            var viewModel = typeof(SobreViewModel);
            await Navegar(viewModel);
        }

        /// <summary>
        /// Same pattern as ExecuteMostrarSobre, targeting ConfiguracaoViewModel.
        /// </summary>
        private async void ExecuteMostrarConfiguracao(object s)
        {
            var viewModel = typeof(ConfiguracaoViewModel);
            await Navegar(viewModel);
        }
    }
}
