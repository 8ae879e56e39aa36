/*
 * Declares a group with an id, a name and a settable Selecionado flag.
 */
namespace TorsaFen.Meta.Modelo
{
    public interface IGrupo
    {
        long Id { get; set; }
        string Nome { get; set; }
        bool Selecionado { get; set; }
    }
}
