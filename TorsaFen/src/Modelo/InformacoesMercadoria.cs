/*
 * Product details for a company: group, subgroup and product descriptions, cost and sale prices,
 * and the balance. Display strings use the current culture.
 */
using TorsaFen.Meta.Utilitarios;
using System.Globalization;

namespace TorsaFen.Meta.Modelo
{
    public class InformacoesMercadoria
    {
        public long IdEmpresa { get; set; }
        public long IdCombustivel { get; set; }
        public string DescricaoGrupo { get; set; }
        public string DescricaoSubGrupo { get; set; }
        public string DescricaoMercadoria { get; set; }
        public decimal PrecoCusto { get; set; }
        public decimal PrecoVenda { get; set; }

        public decimal Saldo { get; set; }
        public string SaldoProxy => Saldo.ToString("N3", CultureInfo.CurrentCulture);
        /// <summary>
        /// Both price strings use three decimals here, unlike the two used for NotaEntrada prices.
        /// </summary>
        public string PrecoCustoProxy => PrecoCusto.ToString("N3", CultureInfo.CurrentCulture);
        public string PrecoVendaProxy => PrecoVenda.ToString("N3", CultureInfo.CurrentCulture);
        public string TipoMercadoria { get; set; }
    }
}
