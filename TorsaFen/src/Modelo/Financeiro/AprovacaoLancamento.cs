/*
 * Approval entry read from JSON, plus display-only text properties. These and the Selecionado flag
 * are marked JsonIgnore, so they are neither written nor read. Each text property is computed on
 * read from the nullable fields, and null amounts count as zero.
 */
using Newtonsoft.Json;
using System;
using System.Globalization;

namespace TorsaFen.Meta.Modelo.Financeiro
{
    public class AprovacaoLancamento
    {
        public Int64? Id { get; set; }
        public String IdFaturas { get; set; }
        public String ParceiroNegocio { get; set; }
        public String Descricao { get; set; }
        public String Tipo { get; set; }
        public Int64? TipoLancamento { get; set; }
        public DateTime? Solicitacao { get; set; }
        public Decimal? Subtotal { get; set; }
        public Decimal? Desconto { get; set; }
        public Decimal? Acrescimo { get; set; }
        public Decimal? Total { get; set; }
        public String FormaPagamento { get; set; }
        public String Usuario { get; set; }

        [JsonIgnore]
        public Boolean Selecionado { get; set; }

        [JsonIgnore]
        public String DescricaoProxy
        {
            get
            {
                // A non-blank IdFaturas makes Tipo the description; otherwise Descricao is shown.
                return !String.IsNullOrWhiteSpace(this.IdFaturas) ? this.Tipo : this.Descricao;
            }
        }

        [JsonIgnore]
        public String TotalProxy
        {
            get
            {
                // Uses the absolute value, so a Total of -1234.5 shows as "R$ 1,234.50" under
                // en-US and "R$ 1.234,50" under pt-BR.
                return "R$ " + Math.Abs(this.Total ?? 0).ToString("N2", CultureInfo.CurrentCulture);
            }
        }

        [JsonIgnore]
        public String SubtotalProxy
        {
            get
            {
                return "R$ " + Math.Abs(this.Subtotal ?? 0).ToString("N2", CultureInfo.CurrentCulture);
            }
        }

        [JsonIgnore]
        public String DescontoProxy
        {
            get
            {
                // Discount keeps its sign, so -5 shows as "R$ -5.00" under en-US.
                return "R$ " + (this.Desconto ?? 0).ToString("N2", CultureInfo.CurrentCulture);
            }
        }

        [JsonIgnore]
        public String AcrescimoProxy
        {
            get
            {
                return "R$ " + (this.Acrescimo ?? 0).ToString("N2", CultureInfo.CurrentCulture);
            }
        }

        [JsonIgnore]
        public String SolicitacaoProxy
        {
            get
            {
                // A null date prints as 01/01/0001 00:00:00. With no culture given, '/' and ':'
                // take the current culture's separators.
                return (this.Solicitacao ?? DateTime.MinValue).ToString("dd/MM/yyyy HH:mm:ss");
            }
        }

        [JsonIgnore]
        public String ParceiroNegocioProxy
        {
            get
            {
                // A blank or null partner name shows the placeholder text instead.
                return !String.IsNullOrWhiteSpace(this.ParceiroNegocio) ? this.ParceiroNegocio : "NÃO INFORMADO";
            }
        }
    }
}
