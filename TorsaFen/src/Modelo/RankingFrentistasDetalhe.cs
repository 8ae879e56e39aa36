/*
 * One ranking row of an employee's shift sales, implementing the received-notification detail
 * interface. It stores the raw message fields, employee and company data, shift entry and exit
 * times and the sales figures. It also derives a title and formatted values for display. The
 * constructor sets a default column height of 180.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace TorsaFen.Meta.Modelo
{
    public class RankingFrentistasDetalhe : IDetalheNotificacaoRecebida
    {
        public RankingFrentistasDetalhe()
        {
            this.AlturaColuna = 180;
        }

        public ImageSource ImagemRemover
        {
            // Each read creates a new image source from the bundled file.
            get { return ImageSource.FromFile("apagar.png"); }
        }

        public string googlesent_time { get; set; }

        public string googlemessage_id { get; set; }

        public string NomeFuncionario { get; set; }

        public long? IdFuncionario { get; set; }

        public long? IdEmpresa { get; set; }

        public string DescricaoEmpresa { get; set; }

        public string CNPJEmpresa { get; set; }

        public DateTime DataEntradaTurno { get; set; }

        public DateTime DataSaidaTurno { get; set; }

        public decimal QuantidadeVendida { get; set; }

        public decimal ValorTotalEmVendas { get; set; }

        public decimal Percentual { get; set; }

        public string TituloNotificacao
        {
            // Joins the shift entry date (day/month/year), a dash and the employee name. A null
            // name leaves only the date and the dash, because string concatenation treats null as
            // empty.
            get { return this.DataEntradaTurno.ToString("dd/MM/yyyy") + " - " + this.NomeFuncionario; }
        }

        public long AlturaColuna { set; get; }

        public string PercentualProxy
        {
            // The percent sign is appended after formatting; for example, 12.3 gives 12,30% under
            // pt-BR.
            get { return this.Percentual.ToString("N2", CultureInfo.CurrentCulture) + "%"; }
        }

        public string QuantidadeVendidaProxy
        {
            get { return this.QuantidadeVendida.ToString("N3", CultureInfo.CurrentCulture); }
        }

        public string ValorTotalEmVendasProxy
        {
            get { return this.ValorTotalEmVendas.ToString("N2", CultureInfo.CurrentCulture); }
        }
    }
}
