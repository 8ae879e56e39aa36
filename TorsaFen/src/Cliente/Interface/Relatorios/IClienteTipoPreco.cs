/*
 * Declares asynchronous price-type queries and a price change, which takes the company,
 * Combustivel, TipoPreco and new decimal price and reports success as a bool.
 */
using TorsaFen.Meta.Modelo;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TorsaFen.Meta.Cliente.Interface.Relatorios
{
    public interface IClienteTipoPreco
    {
        Task<IList<TipoPreco>> ObterTodosTiposPrecoAtivos(long idEmpresa);
        Task<IList<TipoPreco>> ObterTodosTiposPrecoMercadoriaPorEmpresa(long idEmpresa, long idCombustivel);
        Task<bool> TrocarPreco(IEmpresa empresa, Combustivel combustivel, TipoPreco tipoPreco, decimal preco, long? idUsuario);
    }
}
