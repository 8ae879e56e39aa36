/*
 * Declares an asynchronous query that lists the IGrupo entries of one company id.
 */
using TorsaFen.Meta.Modelo;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TorsaFen.Meta.Cliente.Interface.Relatorios
{
    public interface IClienteGrupo
    {
        Task<IList<IGrupo>> ObterTodosGruposPorEmpresa(long idEmpresa);
    }
}
