/*
 * Enumerates report row kinds numbered 0 to 6, and each member carries a Description label for
 * display.
 */
namespace TorsaFen.Meta.Modelo.Enumerable
{
    public enum ETipoOperacao
    {
        [System.ComponentModel.Description("CABEÇALHO RELATÓRIO")]
        CabecalhoRelatorio = 0,
        [System.ComponentModel.Description("CABEÇALHO GRUPO")]
        CabecalhoGrupo = 1,
        /// <summary>
        /// The analytic and synthetic account results share the label "CONTA CONTÁBIL", so mapping
        /// a description back to a member cannot tell them apart.
        /// </summary>
        [System.ComponentModel.Description("CONTA CONTÁBIL")]
        ResultadoContaContabilAnalitica = 2,
        [System.ComponentModel.Description("RODAPÉ TOTAL GRUPO")]
        RodapeTotalGrupo = 3,
        [System.ComponentModel.Description("TOTALIZADOR DO GRUPO")]
        ResultadoTotalizadorGrupo = 4,
        [System.ComponentModel.Description("CONTA CONTÁBIL")]
        ResultadoContaContabilSintetica = 5,
        [System.ComponentModel.Description("RESULTADO ESTÁTICO")]
        ResultadoEstatico = 6,
    }
}
