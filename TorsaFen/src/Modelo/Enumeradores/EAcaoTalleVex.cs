/*
 * Lists the actions the app can offer. Each value is paired with an uppercase display label
 * through DescriptionAttribute and with a view-model type through the project's Type attribute, so
 * code holding a value can read both by reflection. Values run from 1 to 18 with no gaps. The
 * first nine are written in hexadecimal, but they are plain sequential numbers and not bit flags:
 * 0x03 equals 0x01 | 0x02, so the values must not be combined.
 */
using System;
using System.ComponentModel;
using TorsaFen.Meta.Modelo.CustomAttributes;
using TorsaFen.Meta.ViewModel.Financeiro;
using TorsaFen.Meta.ViewModel.Posto;
using TorsaFen.Meta.ViewModel.Relatorios;
using TorsaFen.Meta.ViewModel.Relatorios.Financeiro;
using TorsaFen.Meta.ViewModel.Relatorios.InformacoesMercadorias;
using TorsaFen.Meta.ViewModel.Relatorios.VendaCombustivel;
using TorsaFen.Meta.ViewModel.Relatorios.VendaFinalizadora;
using TorsaFen.Meta.ViewModel.Token;
using TorsaFen.Meta.ViewModel.Principal;

namespace TorsaFen.Meta.Modelo.Enumeradores
{
    public enum EAcaoTalleVex
    {
        /// <summary>
        /// None carries neither attribute, so a lookup of its Description or Type finds nothing. It
        /// is also the value an unassigned field of this enum holds.
        /// </summary>
        None = 0,
        /// <summary>
        /// Each Type attribute names a different view model; no two actions share one.
        /// </summary>
        [Description("ALTERAR PREÇO POR BICO")]
        [Type(Tipo = typeof(AlterarPrecosCombustiveisViewModel))]
        AlterarPrecoBico = 0x01,
        [Description("ALTERAR LIMITE DO PARCEIRO DE NEGÓCIO")]
        [Type(Tipo = typeof(LiberacaoCreditoFiltroViewModel))]
        AlterarLimiteParceiro = 0x02,
        [Description("RELATÓRIO DE CONTAS A PARGAR E RECEBER")]
        [Type(Tipo = typeof(ContasPagarReceberFiltroViewModel))]
        RelatorioContasPagarReceber = 0x03,
        [Description("RELATÓRIO CURVA ABC DE PARCEIRO DE NEGÓCIO")]
        [Type(Tipo = typeof(ClienteCurvaABCFiltroViewModel))]
        RelatorioClienteCurvaABC = 0x04,
        [Description("RELATÓRIO CURVA ABC DE PRODUTO")]
        [Type(Tipo = typeof(ProdutoCurvaABCFiltroViewModel))]
        RelatorioProdutoCurvaABC = 0x05,
        [Description("RELATÓRIO DE ESTOQUE DE COMBUSTÍVEL")]
        [Type(Tipo = typeof(EstoqueCombustivelPrecisaoEncerramentoFiltroViewModel))]
        RelatorioEstoqueCombustivel = 0x06,
        [Description("RELATÓRIO DE INFORMAÇÕES DE MERCADORIA")]
        [Type(Tipo = typeof(InformacoesMercadoriaFiltroViewModel))]
        RelatorioInformacoesMercadoria = 0x07,
        [Description("RELATÓRIO DE PARCEIRO SEM MOVIMENTAÇÃO")]
        [Type(Tipo = typeof(ClienteSemAtividadeFiltroViewModel))]
        RelatorioParceiroSemMovimentacao = 0x08,
        [Description("RELATÓRIO DE PRODUTO SEM GIRO")]
        [Type(Tipo = typeof(ProdutoSemGiroFiltroViewModel))]
        RelatorioProdutoSemMovimentacao = 0x09,
        /// <summary>
        /// The values switch to decimal here. 10 follows 0x09 directly, so the numbering has no
        /// hole.
        /// </summary>
        [Description("RELATÓRIO DE PROJEÇÃO DE VENDA X LUCRATIVIDADE")]
        [Type(Tipo = typeof(ProjecaoVendaFiltroViewModel))]
        RelatorioProjecaoVendaXLucratividade = 10,
        [Description("RELATÓRIO DE RANKING DE FRENTISTAS")]
        [Type(Tipo = typeof(RankingPorFrentistasFiltroViewModel))]
        RelatorioRankingFrentistas = 11,
        [Description("RELATÓRIO DE VENDAS DE MERCADORIA")]
        [Type(Tipo = typeof(VendaDeMercadoriaFiltroViewModel))]
        RelatorioVendaMercadoria = 12,
        [Description("RELATÓRIO DE VENDAS EM TEMPO REAL")]
        [Type(Tipo = typeof(VendasTempoRealFiltroViewModel))]
        RelatorioVendaTempoReal = 13,
        [Description("RELATÓRIO DE VENDA POR FINALIZADORA")]
        [Type(Tipo = typeof(VendaPorFinalizadoraFiltroViewModel))]
        RelatorioVendaPorFinalizadora = 14,
        [Description("RELATÓRIO DE VENDA DE COMBUSTÍVEL")]
        [Type(Tipo = typeof(VendaCombustivelFiltroViewModel))]
        RelatorioVendaCombustivel = 15,
        [Description("RELATÓRIO DE CONFERÊNCIA DE TURNO")]
        [Type(Tipo = typeof(ConferenciaTurnoFiltroViewModel))]
        RelatorioConferenciaTurno = 16,
        /// <summary>
        /// TokenMeta and Dashboard point at a token list and at HomeViewModel rather than at a
        /// report filter view model like the entries above.
        /// </summary>
        [Description("TOKEN META")]
        [Type(Tipo = typeof(ListaTokenViewModel))]
        TokenMeta = 17,
        [Description("DASHBOARD")]
        [Type(Tipo = typeof(HomeViewModel))]
        Dashboard = 18
    }
}
