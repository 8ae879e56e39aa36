/*
 * Declares asynchronous merchandise queries: the latest entry invoices for a Combustivel, and
 * merchandise details by group and subgroup.
 */
using TorsaFen.Meta.Modelo;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TorsaFen.Meta.Cliente.Interface.Relatorios
{
    public interface IClienteRelatoriosMercadoria
    {
        Task<IList<NotaEntrada>> ObterUltimasNotasEntrada(long idEmpresa, long idCombustivel);
        /// <summary>
        /// This takes both a single idSubGrupo and a string idsSubGrupos.
        /// </summary>
        Task<IList<InformacoesMercadoria>> ObterInformacoesMercadoria(long idEmpresa, long idGrupo, long idSubGrupo, string idsSubGrupos);
    }
}
