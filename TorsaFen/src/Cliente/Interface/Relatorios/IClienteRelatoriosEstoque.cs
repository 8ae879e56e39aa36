/*
 * Declares an asynchronous stock query that returns EstoqueAtualDetalhe rows for one company id
 * and one Combustivel id.
 */
using TorsaFen.Meta.Modelo;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TorsaFen.Meta.Cliente.Interface.Relatorios
{
    public interface IClienteRelatoriosEstoque
    {
        Task<IList<EstoqueAtualDetalhe>> ObterEstoqueAtualCombustivelPorId(long idEmpresa, long idCombustivel);
    }
}
