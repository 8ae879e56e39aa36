/*
 * Incoming invoice line with supplier, quantity, prices and dates. For display, quantity gets
 * three decimals, prices get two and dates use dd/MM/yyyy.
 */
using System;

namespace TorsaFen.Meta.Modelo
{
    public class NotaEntrada
    {
        public string NumeroNota { get; set; }
        public string Fornecedor { get; set; }
        public decimal Quantidade { get; set; }
        public decimal PrecoCusto { get; set; }
        public decimal PrecoCompra { get; set; }
        public DateTime DataEmissao { get; set; }
        public DateTime DataMovimentacao { get; set; }

        public string QuantidadeProxy => Quantidade.ToString("N3", System.Globalization.CultureInfo.CurrentCulture);
        public string PrecoCustoProxy => PrecoCusto.ToString("N2", System.Globalization.CultureInfo.CurrentCulture);
        public string PrecoCompraProxy => PrecoCompra.ToString("N2", System.Globalization.CultureInfo.CurrentCulture);
        /// <summary>
        /// The / in the pattern is the current culture's date separator, not a literal slash.
        /// </summary>
        public string DataEmissaoProxy => DataEmissao.ToString("dd/MM/yyyy");
        public string DataMovimentacaoProxy => DataMovimentacao.ToString("dd/MM/yyyy");

    }
}
