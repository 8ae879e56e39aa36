/*
 * Account entry whose Contas and ListaPorParceiro lists hold nested instances of the same type,
 * plus text properties computed on each read for display. Color and image come from exact,
 * case-sensitive matches of Descricao against the two literal labels. Null or any other text gets
 * the gray color and informacao.png.
 */
using TorsaFen.Meta.Modelo.Enumerable;
using System;
using System.Collections.Generic;

namespace TorsaFen.Meta.Modelo.Financeiro
{
    public class ContasPagarReceber
    {
        public String Descricao { get; set; }
        public String CooNfe { get; set; }
        public String NomeRazao { get; set; }
        public Decimal TotalTitulo { get; set; }
        public Decimal TotalDocumento { get; set; }
        public DateTime DataVencimento { get; set; }
        public float Porcentagem { get; set; }
        public ETipoTitulo TipoTitulo { get; set; }
        public IList<ContasPagarReceber> Contas { get; set; }
        public IList<ContasPagarReceber> ListaPorParceiro { get; set; }
        public String DataVencimentoProxy
        {
            get
            {
                // DataVencimento is not nullable, so an unset value prints as 01/01/0001, with
                // separators from the current culture.
                return this.DataVencimento.ToString("dd/MM/yyyy");
            }
        }
        public String TotalProxy
        {
            get
            {
                // There is no space after the currency symbol here, so 1500 shows as "R$1,500.00"
                // under en-US.
                return "R$" + this.TotalTitulo.ToString("N2", System.Globalization.CultureInfo.CurrentCulture);
            }
        }
        public String PorcentagemProxy
        {
            get
            {
                // A Porcentagem of 12.5 gives "12.50%" under en-US; the float is formatted as
                // stored, not multiplied by 100.
                return this.Porcentagem.ToString("N2", System.Globalization.CultureInfo.CurrentCulture) + "%";
            }
        }
        public String DescricaoProxy
        {
            get
            {
                // A null, empty or whitespace Descricao falls back to the placeholder message.
                if (!String.IsNullOrWhiteSpace(this.Descricao))
                {
                    return this.Descricao;
                }
                else
                {
                    return "Ops, não existem lançamentos";
                }
            }
        }
        public String CorProxy
        {
            get
            {
                switch (this.Descricao)
                {
                    case "A RECEBER":
                        return "#2AAE2A";
                    case "A PAGAR":
                        return "#FF7440";
                    default:
                        return "#808080";
                }
            }
        }
        public String ImagemProxy
        {
            get
            {
                switch (this.Descricao)
                {
                    case "A RECEBER":
                        return "finalizadora_dinheiro.png";
                    case "A PAGAR":
                        return "finalizadora_prazo.png";
                    default:
                        return "informacao.png";
                }
            }
        }
    }
}
