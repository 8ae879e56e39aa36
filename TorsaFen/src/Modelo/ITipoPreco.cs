/*
 * Declares a price type with a description, an id and a decimal Preco.
 */
namespace TorsaFen.Meta.Modelo
{
    public interface ITipoPreco
    {
        string DescricaoTipoPreco { get; set; }
        long IdTipoPreco { get; set; }
        decimal Preco { get; set; }
    }
}
