/*
 * Enumerates client actions as long-backed values with explicit numbers. A member's numeric value
 * therefore does not depend on its position in the list, and reordering the members leaves every
 * number unchanged.
 */
namespace TorsaFen.Meta.Modelo.Enumerable
{
    /// <summary>
    /// Because the base type is long, a cast such as (long)EAcaoCliente.ObterGrupos gives 14
    /// without any narrowing.
    /// </summary>
    public enum EAcaoCliente : long
    {
        /// <summary>
        /// None is 0, which is also the value of any unset field of this type.
        /// </summary>
        None = 0,
        TrocaPrecoCombustivel = 1,
        ProcessarConsultaRelatorios = 2,
        ProcessarLoginTalleVex = 3,
        ObterEmpresasAtivasPeloUsuario = 4,
        ObterCombustiveisAtivosPorEmpresa = 5,
        ObterTiposPrecoAtivosPorEmpresa = 6,
        ObterParceirosNegocioPorEmpresa = 7,
        AlterarLimiteParceiroNegocio = 8,
        ObterDadosRelatorioContasPagarReceber = 9,
        ObterDadosRelatorioParceiroNegocioSemMovimento = 10,
        ObterDadosRelatorioCusvaABCParceiroNegocio = 11,
        ObterDadosRelatorioCurvaABCProduto = 12,
        ObterDadosRelatorioEstoqueAtual = 13,
        ObterGrupos = 14,
        ObterSubGrupos = 15,
        ObterDadosRelatorioInformacoesMercadoria = 16,
        ObterDadosRelatorioInformacoesMercadoriaUltimasNotasEntrada = 17,
        ObterDadosRelatorioProdutoSemGiro = 18,
        ObterDadosRelatorioProjecaoVendaCombustivel = 19,
        ObterDadosRelatorioRankingFrentista = 20,
        ObterDadosRelatorioVendaPorFinalizadora = 21,
        ObterDadosRelatorioVendaCombustivelEmTempoReal = 22,
        ObterDadosLoginMetaNetWEB = 23,
        ObterSaldoCombustivel = 24,
        ObterTodosRelatoriosPorUsuario = 25,
        ListarDinamicoLeituraNaoConfirmada = 26,
        ListarDinamicoLeituraNaoConfirmadaDapper = 27,
        ObterDadosRelatorioVendaMercadoria = 28,
        ObterTodosParceirosNegocioPorEmpresa = 29,
        ObterDadosRelatorioDespesaReceita = 30,
        ObterDadosRelatorioFaturamento = 31,
        ArmazenarFotoParceiroNegocio = 32,
        /// <summary>
        /// The numbering jumps from 32 to 35. Casting 33 or 34 to this type yields an unnamed
        /// value, for which Enum.IsDefined returns false.
        /// </summary>
        ObterDadosRelatorioVendaCombustivel = 35,
    }
}
