/*
 * Declares a single settable string property, TipoOrdenacao.
 */
namespace TorsaFen.Meta.Modelo
{
    public interface IOrdenacao
    {
        string TipoOrdenacao { get; set; }
    }
}
