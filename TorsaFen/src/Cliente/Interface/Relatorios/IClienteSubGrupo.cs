/*
 * Declares an asynchronous query that lists ISubGrupo entries for one company id and one group id.
 */
using TorsaFen.Meta.Modelo;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TorsaFen.Meta.Cliente.Interface.Relatorios
{
    public interface IClienteSubGrupo
    {
        Task<IList<ISubGrupo>> ObterTodosSubGruposPorEmpresa(long idEmpresa, long idGrupo);
    }
}
