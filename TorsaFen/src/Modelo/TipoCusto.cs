/*
 * Pairs a cost-type description with its integer id.
 */
namespace TorsaFen.Meta.Modelo
{
    public class TipoCusto
    {
        public string DescricaoTipoCusto { get; set; }

        public int IdTipoCusto { get; set; }
    }
}
