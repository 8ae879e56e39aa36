/*
 * Declares an asynchronous lookup of the Combustivel records that belong to one company id.
 */
using TorsaFen.Meta.Modelo;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TorsaFen.Meta.Cliente.Interface.Relatorios
{
    public interface IClienteCombustivel
    {
        Task<IList<Combustivel>> ObterTodosCombustiveis(long idEmpresa);
    }
}
