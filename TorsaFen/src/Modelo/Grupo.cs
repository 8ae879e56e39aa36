/*
 * Group with an id, a name and a selection flag, implementing IGrupo.
 */
namespace TorsaFen.Meta.Modelo
{
    public class Grupo : IGrupo
    {
        public long Id { get; set; }
        public string Nome { get; set; }
        public bool Selecionado { get; set; }
    }
}
