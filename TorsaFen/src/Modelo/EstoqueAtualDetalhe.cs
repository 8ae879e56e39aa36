/*
 * Current stock of one fuel tank, with sales totals and a chart. It derives a daily average, the
 * days left and the fill percentage, and formats each value in the current culture for display.
 */
using Microcharts;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace TorsaFen.Meta.Modelo
{
    public class EstoqueAtualDetalhe
    {
        public Chart Grafico { get; set; }
        public DateTime Data { get; set; }
        public long? IdEmpresa { get; set; }
        public string DescricaoEmpresa { get; set; }
        public string CNPJEmpresa { get; set; }
        public long? IdCombustivel { get; set; }
        public long? NumeroTanque { get; set; }
        public string DescricaoCombustivel { get; set; }

        public decimal EstoqueAtual { get; set; }

        public decimal TotalLitros { get; set; }
        public decimal TotalCusto { get; set; }
        public decimal TotalVenda { get; set; }
        public decimal ProjecaoLucro { get; set; }

        /// <summary>
        /// Divides month-to-date litres by today's day of the month, so the result changes with the
        /// clock. For example, 5,000 litres on day 10 gives 500.
        /// </summary>
        public decimal MediaLitroPorDia => TotalLitros / DateTime.Now.Day;
        public decimal Capacidade { get; set; }

        public int PrevisaoTerminoDias
        {
            get
            {
                // A zero or negative average returns 0 instead of dividing. Otherwise
                // Convert.ToInt32 rounds half to even, so 2,250 / 500 = 4.5 gives 4.
                if (MediaLitroPorDia <= 0)
                    return 0;
                else
                    return Convert.ToInt32(EstoqueAtual / MediaLitroPorDia);
            }
        }

        public string ProjecaoLucroProxy => ProjecaoLucro.ToString("N2", CultureInfo.CurrentCulture);

        public string CapacidadeTanqueProxy => Capacidade.ToString("N3", CultureInfo.CurrentCulture);

        public string TotalVendaProxy => TotalVenda.ToString("N2", CultureInfo.CurrentCulture);
        public string TotalLitrosProxy => TotalLitros.ToString("N3", CultureInfo.CurrentCulture);

        public DateTime DataConferencia { get; set; }
        public string DataConferenciaProxy => DataConferencia.ToString("dd/MM/yyyy HH:mm:ss");

        /// <summary>
        /// A capacity of zero or less is replaced by 1 so the division always works. For example,
        /// 3,000 of 15,000 gives 20 with two decimals.
        /// </summary>
        public string PercentualEstoqueProxy => (EstoqueAtual / (Capacidade > 0 ? Capacidade : 1) * 100).ToString("N2", CultureInfo.CurrentCulture);
        public string SaldoProxy => EstoqueAtual.ToString("N3", CultureInfo.CurrentCulture);

        public string MediaLitroPorDiaProxy => MediaLitroPorDia.ToString("N3", CultureInfo.CurrentCulture);

        public decimal SaldoPorcentagem
        {
            // The same percentage as a number, rounded to two places, with midpoints rounded away
            // from zero.
            get { return Math.Round(((EstoqueAtual * 100) / (Capacidade > 0 ? Capacidade : 1)), 2, MidpointRounding.AwayFromZero); }
        }


        /// <summary>
        /// Tank 3 gives "TANQUE 03" and a null tank gives "TANQUE 00". N0 also inserts group
        /// separators, so large numbers are not padded.
        /// </summary>
        public string InformacoesTanqueProxy => "TANQUE " + NumeroTanque.GetValueOrDefault().ToString("N0").PadLeft(2, '0');
    }
}
