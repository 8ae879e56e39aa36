/*
 * Sort option holding only the kind of ordering, as a string.
 */
namespace TorsaFen.Meta.Modelo
{
    public class Ordenacao : IOrdenacao
    {
        public string TipoOrdenacao { get; set; }
    }
}
