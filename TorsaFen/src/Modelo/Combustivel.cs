/*
 * Holds a fuel's ids, description, stock balance and selection flag, and formats the balance with
 * three decimals in the current culture.
 */
using TorsaFen.Meta.Utilitarios;
using System.Globalization;

namespace TorsaFen.Meta.Modelo
{
    public class Combustivel  
    {
        public long Id { get; set; }
        public string DescricaoCombustivel { get; set; }
        public long IdCombustivel { get; set; }

        /// <summary>
        /// An Id of zero or less falls back to IdCombustivel.
        /// </summary>
        public long IdCombustivelVersoes => Id > 0 ? Id : IdCombustivel;

        public long IdEmpresaCombustivel { get; set; }
        public decimal Saldo { get; set; }
        public string SaldoProxy => Saldo.ToString("N3", CultureInfo.CurrentCulture);
        public bool Selecionado { get; set; }
    }
}
