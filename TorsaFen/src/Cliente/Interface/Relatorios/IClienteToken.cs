/*
 * Declares asynchronous token operations: listing Caixa entries and a user's tokens, removing a
 * token by id, and generating a TokenMeta.
 */
using TorsaFen.Meta.Modelo;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TorsaFen.Meta.Cliente.Interface.Relatorios
{
    public interface IClienteToken
    {
        Task<IList<Caixa>> ObterCaixas(long? idEmpresa);
        Task<string> RemoverTokenNaoUtilizado(long? idToken);
        Task<IList<TokenMeta>> ObterTokensPorUsuario(long idEmpresa, long idUsuario, DateTime dataInicio);
        /// <summary>
        /// tempoValidade is an int with no unit given in the signature, and idUsuario may be null.
        /// </summary>
        Task<TokenMeta> GerarToken(IEmpresa empresa, long? idUsuario, IList<Caixa> caixas, int tempoValidade);
    }
}
