/*
 * Declares an asynchronous query that returns IEmpresa entries for a CNPJ and a user id.
 */
using TorsaFen.Meta.Modelo;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TorsaFen.Meta.Cliente.Interface.Relatorios
{
    public interface IClienteEmpresa
    {
        Task<IList<IEmpresa>> ObterTodasEmpresasAtivas(string cnpj, long idUsuario);
    }
}
