/*
 * Holds one product's sales row with its band letter and its sales and cumulative percentages. It
 * derives display strings from these values: a colour name picked from the band, and the total and
 * quantity formatted in the current culture.
 */
using System.Globalization;
using TorsaFen.Meta.Modelo.Enumerable;

namespace TorsaFen.Meta.Modelo
{
    public class ProdutoCurvaABC
    {
        public string Mercadoria { get; set; }

        public decimal Total { get; set; }

        public decimal Quantidade { get; set; }

        public string Faixa { get; set; }

        public decimal PercentualVenda { get; set; }

        public decimal PercentualAcumulado { get; set; }

        public string CorProxy
        {
            get
            {
                // Only the exact uppercase letters A, B and C get their own colour. Any other
                // band, including null or a lowercase letter, falls through to CornflowerBlue.
                switch (this.Faixa)
                {
                    case "A":
                        return "LightGreen";
                    case "B":
                        return "LightBlue";
                    case "C":
                        return "LightSalmon";
                }

                return "CornflowerBlue";
            }
        }

        public string TotalProxy
        {
            // Money uses two decimals; for example, 1234.5 gives 1.234,50 under pt-BR.
            get { return this.Total.ToString("N2", CultureInfo.CurrentCulture); }
        }

        public string QuantidadeProxy
        {
            // Quantity uses three decimals; for example, 12.5 gives 12,500 under pt-BR.
            get { return this.Quantidade.ToString("N3", CultureInfo.CurrentCulture); }
        }
    }
}
