/*
 * A business partner's row in an ABC curve: total, name, band, and sale and cumulative
 * percentages. It picks a colour name by band and formats the total with two decimals.
 */
using Newtonsoft.Json;
using System.Globalization;

namespace TorsaFen.Meta.Modelo
{
    public class ParceiroNegocioCurvaABC
    {
        public long Id { get; set; }

        public decimal Total { get; set; }

        public string NomeRazao { get; set; }

        public string Faixa { get; set; }

        public decimal PercentualVenda { get; set; }

        public decimal PercentualAcumulado { get; set; }

        /// <summary>
        /// The match is exact and case-sensitive, so a lowercase "a", null or any other band gives
        /// CornflowerBlue.
        /// </summary>
        public string CorProxy
        {
            get
            {
                switch (this.Faixa)
                {
                    case "A":
                        return "LightGreen";
                    case "B":
                        return "LightBlue";
                    case "C":
                        return "LightSalmon";
                    default:
                        return "CornflowerBlue";
                }
            }
        }

        public string TotalProxy => Total.ToString("N2", CultureInfo.CurrentCulture);
    }
}
