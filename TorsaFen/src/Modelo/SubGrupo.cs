using System.Collections.Generic;

namespace TorsaFen.Meta.Modelo
{
    /// <summary>
    /// A selectable subgroup with id and name that can hold a nested list of further subgroups,
    /// implementing ISubGrupo.
    /// </summary>
    public class SubGrupo : ISubGrupo
    {
        public long Id { get; set; }

        public string Nome { get; set; }

        public bool Selecionado { get; set; }

        public IList<SubGrupo> ListaSubGrupos { get; set; }
    }
}
