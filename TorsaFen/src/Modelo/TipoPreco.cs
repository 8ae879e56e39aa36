using System.Globalization;

namespace TorsaFen.Meta.Modelo
{
    /// <summary>
    /// A price type with id, description and price. The price is shown as current-culture text with
    /// three decimals; for example, 5.49 gives 5,490 under pt-BR.
    /// </summary>
    public class TipoPreco : ITipoPreco
    {
        public string DescricaoTipoPreco { get; set; }     

        public long IdTipoPreco { get; set; }

        public decimal Preco { get; set; }

        public string PrecoProxy 
        {
            get { return this.Preco.ToString("N3", CultureInfo.CurrentCulture); }
        }
    }
}
