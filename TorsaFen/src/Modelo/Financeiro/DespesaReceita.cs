/*
 * Expense or revenue line whose label, color and image are chosen on each read from the nullable
 * Operacao code. Tipo, the ids and IdTopico play no part in them. Code 0 maps to DESPESAS with the
 * same orange and image as the A PAGAR case of ContasPagarReceber. Code 1 maps to RECEITA with
 * that class's green and image, and any other code maps to OUTROS.
 */
using TorsaFen.Meta.Modelo.Enumerable;
using System;

namespace TorsaFen.Meta.Modelo.Financeiro
{
    public class DespesaReceita
    {
        public ETipoOperacao Tipo { get; set; }
        public Int64? IdMontaGrupo { get; set; }
        public Int64? IdMontaOperacao { get; set; }
        public String IdTopico { get; set; }
        public Byte? Operacao { get; set; }
        public String Descricao { get; set; }
        public Decimal? Valor { get; set; }
        public String DescricaoProxy
        {
            get
            {
                // The null test must come first; otherwise a null Operacao would reach the default
                // branch and show "OUTROS" instead of the placeholder.
                if (this.Operacao == null)
                {
                    return "Ops, não existem lançamentos";
                }
                else
                {
                    switch (this.Operacao)
                    {
                        case 0:
                            return "DESPESAS";
                        case 1:
                            return "RECEITA";
                        default:
                            return "OUTROS";
                    }
                }
            }
        }
        public String CorProxy
        {
            get
            {
                // Null gives gray #808080, distinct from the #FFA500 used for unknown codes.
                if (this.Operacao == null)
                {
                    return "#808080";
                }
                else
                {
                    switch (this.Operacao)
                    {
                        case 0:
                            return "#FF7440";
                        case 1:
                            return "#2AAE2A";
                        default:
                            return "#FFA500";
                    }
                }
            }
        }
        public String ValorProxy
        {
            get
            {
                // A null Valor prints as zero, and the sign is kept, so -20 shows "R$ -20.00"
                // under en-US.
                return "R$ " + (this.Valor ?? 0).ToString("N2", System.Globalization.CultureInfo.CurrentCulture);
            }
        }
        public String ImagemProxy
        {
            get
            {
                if (this.Operacao == null)
                {
                    // Here null and unknown codes end up with the same image.
                    return "informacao.png";
                }
                else
                {
                    switch (this.Operacao)
                    {
                        case 0:
                            return "finalizadora_prazo.png";
                        case 1:
                            return "finalizadora_dinheiro.png";
                        default:
                            return "informacao.png";
                    }
                }
            }
        }
    }
}
