/*
 * Three decimal dashboard figures held as given; nothing is computed here.
 */
using System;

namespace TorsaFen.Meta.Modelo.Financeiro
{
    public class FaturamentoDashboardDTO
    {
        public Decimal MargeLucro { get; set; }
        public Decimal ValorFaturamento { get; set; }
        public Decimal ValorTicketMedio { get; set; }
    }
}
