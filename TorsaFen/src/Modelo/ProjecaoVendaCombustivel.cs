/*
 * Carries a sales projection for one company and one product. It holds average and period figures
 * for value and quantity, estimated totals and the date range, and exposes each as display text.
 * Values use two decimals and quantities three, both in the current culture. Dates use a custom
 * day/month/year pattern.
 */
using System;
using System.Globalization;

namespace TorsaFen.Meta.Modelo
{
    public class ProjecaoVendaCombustivel
    {      
        public string Empresa { get; set; }
        public long IdEmpresa { get; set; }
        public string Mercadoria { get; set; }
        public decimal ValorMedia { get; set; }
        public decimal ValorPeriodo { get; set; }
        public decimal QuantidadeMedia { get; set; }
        public decimal QuantidadePeriodo { get; set; }
        public decimal ValorTotalEstimado { get; set; }
        public decimal QuantidadeTotalEstimada { get; set; }

        public DateTime DataInicio { get; set; }
        public DateTime DataTermino { get; set; }

        public string DataInicioProxy
        {
            // In a custom pattern '/' stands for the current culture's date separator, so the text
            // is not fixed to slashes under every culture.
            get { return this.DataInicio.ToString("dd/MM/yyyy"); }
        }
        public string DataTerminoProxy
        {
            get { return this.DataTermino.ToString("dd/MM/yyyy"); }
        }
        public string ValorMediaProxy
        {
            get { return this.ValorMedia.ToString("N2", CultureInfo.CurrentCulture); }
        }
        public string ValorPeriodoProxy
        {
            get { return this.ValorPeriodo.ToString("N2", CultureInfo.CurrentCulture); }
        }
        public string QuantidadeMediaProxy
        {
            // Quantity figures keep three decimals; for example, 12.5 gives 12,500 under pt-BR.
            get { return this.QuantidadeMedia.ToString("N3", CultureInfo.CurrentCulture); }
        }
        public string QuantidadePeriodoProxy
        {
            get { return this.QuantidadePeriodo.ToString("N3", CultureInfo.CurrentCulture); }
        }
        public string ValorTotalEstimadoProxy
        {
            get { return this.ValorTotalEstimado.ToString("N2", CultureInfo.CurrentCulture); }
        }
        public string QuantidadeTotalEstimadaProxy
        {
            get { return this.QuantidadeTotalEstimada.ToString("N3", CultureInfo.CurrentCulture); }
        }
    }
}
