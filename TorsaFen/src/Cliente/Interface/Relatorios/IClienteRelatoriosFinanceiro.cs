/*
 * Declares asynchronous financial queries, each scoped by a company id and most by a date range.
 * It also declares approve and deny calls that take the acting user id, the company id and a batch
 * of AprovacaoLancamento items, and report success as a bool.
 */
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Modelo.Financeiro;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TorsaFen.Meta.Cliente.Interface.Relatorios
{
    public interface IClienteRelatoriosFinanceiro
    {
        /// <summary>
        /// idsParceiros carries the partner ids as a single string rather than as a collection.
        /// </summary>
        Task<IList<ContasPagarReceber>> ObterContasPagarReceber(long idEmpresa, DateTime dataInicio, DateTime dataTermino, string idsParceiros);
        Task<IList<ParceiroNegocioSemMovimento>> ObterParceiroNegocioSemMovimento(long idEmpresa, int dias);
        Task<FaturamentoDashboardDTO> ObterFaturamento(long idEmpresa, DateTime dataInicio, DateTime dataTermino);
        /// <summary>
        /// idParceiro and tipo are nullable, so a caller can leave either filter unset;
        /// tiposTitulos is a single string, like idsParceiros.
        /// </summary>
        Task<IEnumerable<AprovacaoLancamento>> ObterPendenciasAprovacao(long idEmpresa, DateTime dataInicio, DateTime dataTermino, string tiposTitulos, long? idParceiro, long? tipo);
        Task<bool> AprovarLancamentos(long idUsuario, long idEmpresa, IEnumerable<AprovacaoLancamento> lancamentos);
        Task<bool> NegarLancamentos(long idUsuario, long idEmpresa, IEnumerable<AprovacaoLancamento> lancamentos);

    }
}
