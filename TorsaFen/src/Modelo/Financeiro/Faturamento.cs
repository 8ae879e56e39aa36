/*
 * Plain data holder for one item line: quantity, value, average cost, totals, margin, and the ids
 * of the item and fiscal document. No property is derived from another, so whoever fills it must
 * keep them consistent.
 */
using System;

namespace TorsaFen.Meta.Modelo.Financeiro
{
    public class Faturamento
    {
        public String CodigoBarraMercadoria { get; set; }
        public String DescricaoMercadoria { get; set; }
        public String UnidadeVendaMercadoria { get; set; }
        public Decimal Quantidade { get; set; }
        public Decimal ValorLiquidoTotalFinal { get; set; }
        public Decimal PrecoCustoMedio { get; set; }
        public Int64 IdMercadoria { get; set; }
        public Int64 IdDocumentoFiscal { get; set; }
        public DateTime DataMovimentacao { get; set; }
        public Decimal TotalCusto { get; set; }
        public Decimal PercentualMargem { get; set; }
    }
}
