/*
 * A fuel sale row with customer, litres, total, item and subtotal adjustments, payment type and
 * share, plus two nested lists of rows of the same type. Discount and surcharge are derived by
 * adding the single signed item adjustment to the subtotal figure on its own side. The proxies
 * format these results for display.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using TorsaFen.Meta.Modelo.Enumeradores;
using TorsaFen.Meta.Utilitarios.Extensions;

namespace TorsaFen.Meta.Modelo.Relatorios
{
    public class VendaCombustivelDTO
    {
        public long? IdEmpresa { get; set; }

        public long? IdParceiroNegocio { get; set; }

        public string NomeParceiroNegocio { get; set; }

        public string NumeroIdentificacao { get; set; }

        public decimal? VendaCaixaLitros { get; set; }

        public DateTime DataAbastecimento { get; set; }

        public string Descricao { get; set; }

        public string CorCombustivel { get; set; }

        public string CodigoBarra { get; set; }

        public decimal? ValorTotalVenda { get; set; }

        public decimal? DescontoAcrescimoItem { get; set; }

        public decimal? AcrescimoSubtotal { get; set; }

        public decimal? DescontoSubtotal { get; set; }
        public decimal? Desconto
        {
            // A negative item adjustment counts as extra discount: subtotal discount 2 and item -3
            // give 5. A null subtotal discount makes the lifted sum null, which DescontoProxy
            // shows as 0,00. A null or non-negative item adjustment returns the subtotal discount
            // unchanged.
            get { return this.DescontoAcrescimoItem < 0 ? this.DescontoSubtotal + Math.Abs(this.DescontoAcrescimoItem.GetValueOrDefault()) : this.DescontoSubtotal; }
        }

        public decimal? Acrescimo
        {
            // Mirrors Desconto: a positive item adjustment adds to the subtotal surcharge, so 1
            // and 4 give 5. A zero or null adjustment leaves AcrescimoSubtotal as it is.
            get { return this.DescontoAcrescimoItem > 0 ? this.AcrescimoSubtotal + Math.Abs(this.DescontoAcrescimoItem.GetValueOrDefault()) : this.AcrescimoSubtotal; }
        }

        public string AcrescimoProxy 
        {
            get { return "R$ " + this.Acrescimo.GetValueOrDefault().ToString("N2", CultureInfo.CurrentCulture); }
        }

        public string DescontoProxy 
        {
            get { return "R$ " + this.Desconto.GetValueOrDefault().ToString("N2", CultureInfo.CurrentCulture); }
        }

        public string LitrosProxy
        {
            get { return this.VendaCaixaLitros.GetValueOrDefault().ToString("N3", CultureInfo.CurrentCulture) + " LTs"; }
        }

        public string TotalProxy
        {
            get { return "R$ " + this.ValorTotalVenda.GetValueOrDefault().ToString("N2", CultureInfo.CurrentCulture); }
        }

        public string CorTipoFinalizadoraProxy
        {
            // The text comes from the GetCategory extension applied to TipoFinalizadora, not from
            // CorCombustivel.
            get { return this.TipoFinalizadora.GetCategory(); }
        }

        public string PorcentagemProxy
        {
            // The float share is formatted with two decimals and a percent sign; for example, 42.5
            // gives 42,50%.
            get { return this.Porcentagem.ToString("N2", CultureInfo.CurrentCulture) + "%"; }
        }

        public ETipoFinalizadora TipoFinalizadora { get; set; }

        public string DescricaoFinalizadora { get; set; }

        public float Porcentagem { get; set; }

        public List<VendaCombustivelDTO> ListaVendaCombustivel { get; set; }

        public List<VendaCombustivelDTO> ListaVendaCombustivelPorParceiro { get; set; }
    }
}
