/*
 * A real-time sales line for one fuel, with total sales, total litres, an error message and a
 * flag. It adds display strings in the current culture: two decimals for sales and three for
 * litres. Most members are virtual, so subclasses can override them.
 */
using System.Globalization;

namespace TorsaFen.Meta.Modelo
{
    public class VendasTempoRealDetalhe
    {
        public string DescricaoCombustivel { get; set; }

        public virtual decimal TotalVendas { get; set; }

        public virtual decimal TotalLitros { get; set; }

        public virtual string MensagemErro { get; set; }

        public virtual bool Gerenciador { get; set; }

        public string TotalVendasProxy
        {
            get { return this.TotalVendas.ToString("N2", CultureInfo.CurrentCulture); }
        }

        public string TotalLitrosProxy
        {
            get { return this.TotalLitros.ToString("N3", CultureInfo.CurrentCulture); }
        }
    }
}
