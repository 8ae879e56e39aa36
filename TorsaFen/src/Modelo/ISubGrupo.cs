/*
 * Declares a subgroup made up only of a settable id and name.
 */
namespace TorsaFen.Meta.Modelo
{
    public interface ISubGrupo
    {
        long Id { get; set; }
        string Nome { get; set; }
    }
}
