/*
 * Record of a price change, holding old and new prices at two levels, the nozzle, fuel, user and
 * origin involved, plus read-only string views for display.
 */
using System;
using System.Globalization;

namespace TorsaFen.Meta.Modelo.Notificacoes
{
    public class TrocaPrecoDetalhe
    {
        public long? IdNotificacao { get; set; }
        public long? IdEmpresa { get; set; }
        public long? IdBico { get; set; }
        public string NumeroBico { get; set; }
        public DateTime DataHora { get; set; }
        public long? IdCombustivel { get; set; }
        public string Combustivel { get; set; }
        public decimal PrecoNovo { get; set; }
        public decimal PrecoAntigo { get; set; }
        public string Origem { get; set; }
        public string StackTrace { get; set; }
        public string NomeUsuario { get; set; }
        public long? IdUsuario { get; set; }
        public decimal PrecoNivel2Novo { get; set; }
        public decimal PrecoNivel2Antigo { get; set; }

        /// <summary>
        /// N3 with InvariantCulture always gives three decimals, comma grouping and a dot decimal
        /// point whatever the device culture; for example, 1234.5 becomes "1,234.500".
        /// </summary>
        public string PrecoNovoProxy => PrecoNovo.ToString("N3",CultureInfo.InvariantCulture);
        public string PrecoAntigoProxy => PrecoAntigo.ToString("N3", CultureInfo.InvariantCulture);
        public string PrecoNivel2NovoProxy => PrecoNivel2Novo.ToString("N3", CultureInfo.InvariantCulture);
        public string PrecoNivel2AntigoProxy => PrecoNivel2Antigo.ToString("N3", CultureInfo.InvariantCulture);
        /// <summary>
        /// Day-first pattern with a 24-hour clock; the invariant culture keeps the slash and colon
        /// separators as written on any device.
        /// </summary>
        public string DataHoraProxy => DataHora.ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
    }
}
