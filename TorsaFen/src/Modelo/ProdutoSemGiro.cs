/*
 * Plain data row with an id, a description and a sequence number.
 */
namespace TorsaFen.Meta.Modelo
{
    public class ProdutoSemGiro
    {
        public long Id { get; set; }

        public string Descricao { get; set; }

        public int Sequencia { get; set; }
    }
}
