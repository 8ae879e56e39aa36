/*
 * Client for financial reports and for approving or rejecting entries. Each public method packs
 * its arguments into a parameter object, serializes it to JSON with Newtonsoft.Json and posts it
 * through the ClienteBase helpers. TratarRetornoOperacao then turns the response into the expected
 * type. Some calls name the server action by an EAcaoCliente value and others by an operation-name
 * string. Every call creates and disposes its own HttpClient, so the methods share no state and
 * can be called in any order. ObterFaturamento falls back to a second request, with totals
 * computed locally, when the first one is canceled.
 */
using TorsaFen.Meta.Cliente.Interface.Relatorios;
using TorsaFen.Meta.Modelo.Configuracoes;
using TorsaFen.Meta.Modelo.Enumerable;
using TorsaFen.Meta.Modelo.Financeiro;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace TorsaFen.Meta.Cliente.Implementacao.Relatorios
{
    public class ClienteRelatoriosFinanceiro : ClienteBase, IClienteRelatoriosFinanceiro
    {
        /// <summary>
        /// Returns payables and receivables for a company in a date range; idsParceiros is sent
        /// unchanged as a single string, with no parsing or validation here.
        /// </summary>
        public async Task<IList<ContasPagarReceber>> ObterContasPagarReceber(long idEmpresa, DateTime dataInicio, DateTime dataTermino, string idsParceiros)
        {
            using (HttpClient httpClient = new HttpClient())
            {
                // Rebuilding from year, month and day drops the time, so 17:40 on any day becomes
                // 00:00 of that day; the new value has DateTimeKind.Unspecified.
                var dataInicioSemHora = new DateTime(dataInicio.Year, dataInicio.Month, dataInicio.Day);
                var dataTerminoSemHora = new DateTime(dataTermino.Year, dataTermino.Month, dataTermino.Day);

                ParametroRelatorioContasPagarReceberDTO dto = new ParametroRelatorioContasPagarReceberDTO
                {
                    IdEmpresa = idEmpresa,
                    DataInicio = dataInicioSemHora,
                    DataTermino = dataTerminoSemHora,
                    IdsParceiros = idsParceiros
                };


                string jsonObject = JsonConvert.SerializeObject(dto);

                // Ten minutes replaces the HttpClient default of 100 seconds; the approval calls
                // below use two minutes instead.
                httpClient.Timeout = TimeSpan.FromMinutes(10);
                var httpResponse = await ObterAcaoServidorPost(httpClient, EAcaoCliente.ObterDadosRelatorioContasPagarReceber, jsonObject);
                return await TratarRetornoOperacao<IList<ContasPagarReceber>>(httpResponse);
            }
        }
        /// <summary>
        /// dias goes out as QuantidadeDias with no range check, so zero or negative values reach
        /// the server unchanged.
        /// </summary>
        public async Task<IList<ParceiroNegocioSemMovimento>> ObterParceiroNegocioSemMovimento(long idEmpresa, int dias)
        {
            using (HttpClient httpClient = new HttpClient())
            {
                ParametroRelatorioParceiroNegocioSemMovimentoDTO dto = new ParametroRelatorioParceiroNegocioSemMovimentoDTO
                {
                    IdEmpresa = idEmpresa,
                    QuantidadeDias = dias
                };

                string jsonObject = JsonConvert.SerializeObject(dto);

                httpClient.Timeout = TimeSpan.FromMinutes(10);
                var httpResponse = await ExecutaOperacaoServidorPost(httpClient, "OperacaoRelatorioParceiroNegocioSemMovimento", jsonObject);
                return await TratarRetornoOperacao <IList<ParceiroNegocioSemMovimento>>(httpResponse);
            }
        }
        /// <summary>
        /// Builds the dashboard totals for a date range, either ready-made from the server or
        /// computed from detail rows when the first request is canceled.
        /// </summary>
        public async Task<FaturamentoDashboardDTO> ObterFaturamento(long idEmpresa, DateTime dataInicio, DateTime dataTermino)
        {
            using (HttpClient httpClient = new HttpClient())
            {
                var dataInicioSemHora = new DateTime(dataInicio.Year, dataInicio.Month, dataInicio.Day);
                var dataTerminoSemHora = new DateTime(dataTermino.Year, dataTermino.Month, dataTermino.Day);

                ParametroRelatorioFaturamentoDTO dto = new ParametroRelatorioFaturamentoDTO
                {
                    IdEmpresa = idEmpresa,
                    DataInicio = dataInicioSemHora,
                    DataTermino = dataTerminoSemHora
                };

                var jsonObject = JsonConvert.SerializeObject(dto);

                httpClient.Timeout = TimeSpan.FromMinutes(10);
                HttpResponseMessage httpResponse = null;
                // HttpClient reports an elapsed Timeout as TaskCanceledException, which derives
                // from OperationCanceledException, so a timeout on this call lands in the catch
                // block below.
                try
                {
                    httpResponse = await ExecutaOperacaoServidorPost(httpClient, "OperacaoObterFaturamentoDashboard", jsonObject);
                    return await TratarRetornoOperacao<FaturamentoDashboardDTO>(httpResponse);
                }
                catch (OperationCanceledException)
                {
                    FaturamentoDashboardDTO faturamento = new FaturamentoDashboardDTO();
                    // The fallback reuses the same client, JSON and ten-minute limit; a
                    // cancellation here is not caught and reaches the caller.
                    httpResponse = await ObterAcaoServidorPost(httpClient, EAcaoCliente.ObterDadosRelatorioFaturamento, jsonObject);
                    var dados = await TratarRetornoOperacao<IList<Faturamento>>(httpResponse);
                    // On null or empty data the DTO keeps its default values and is still
                    // returned, never null.
                    if (dados != null && dados.Count > 0)
                    {
                        faturamento.ValorFaturamento = dados.Sum(x => x.ValorLiquidoTotalFinal);
                        var totalCusto = dados.Sum(x => x.TotalCusto);
                        var lucro = faturamento.ValorFaturamento - totalCusto;
                        // Margin is profit as a percentage of revenue: revenue 1000 and cost 750
                        // give profit 250 and 250*100/1000 = 25; a revenue of zero or less divides
                        // by 1 instead, so revenue 0 with cost 40 gives -4000.
                        faturamento.MargeLucro = ((lucro * 100) / (faturamento.ValorFaturamento <= 0 ? 1 : faturamento.ValorFaturamento));
                    }

                    return faturamento;
                }
            }
        }
        /// <summary>
        /// Serializes an anonymous object, so its property names are the JSON keys; Newtonsoft
        /// writes null idParceiro or tipo as JSON null by default.
        /// </summary>
        public async Task<IEnumerable<AprovacaoLancamento>> ObterPendenciasAprovacao(long idEmpresa, DateTime dataInicio, DateTime dataTermino, string tiposTitulos, long? idParceiro, long? tipo)
        {
            using (HttpClient httpClient = new HttpClient())
            {
                var dataInicioSemHora = new DateTime(dataInicio.Year, dataInicio.Month, dataInicio.Day);
                var dataTerminoSemHora = new DateTime(dataTermino.Year, dataTermino.Month, dataTermino.Day);

                var jsonObject = JsonConvert.SerializeObject(new
                {
                    IdEmpresa = idEmpresa,
                    DataInicio = dataInicioSemHora,
                    DataTermino = dataTerminoSemHora,
                    TiposTitulos = tiposTitulos,
                    Tipo = tipo,
                    IdParceiro = idParceiro,
                });

                // Approval queries get two minutes rather than the ten used by the reports.
                httpClient.Timeout = TimeSpan.FromMinutes(2);
                var httpResponse = await ExecutaOperacaoServidorPost(httpClient, "OperacaoObterTodosLancamentoPendenteLiberacao", jsonObject);
                return await TratarRetornoOperacao<IEnumerable<AprovacaoLancamento>>(httpResponse);
            }
        }
        /// <summary>
        /// Approves the given entries for idUsuario and returns the server's boolean; the payload
        /// matches NegarLancamentos and only the operation name differs.
        /// </summary>
        public async Task<bool> AprovarLancamentos(long idUsuario, long idEmpresa, IEnumerable<AprovacaoLancamento> lancamentos)
        {
            using (HttpClient httpClient = new HttpClient())
            {
                var jsonObject = JsonConvert.SerializeObject(new
                {
                    Chave = "TalleVex",
                    IdUsuario = idUsuario,
                    IdEmpresa = idEmpresa,
                    Lancamentos = lancamentos
                });

                httpClient.Timeout = TimeSpan.FromMinutes(2);
                var httpResponse = await ExecutaOperacaoServidorPost(httpClient, "OperacaoAprovarLancamentos", jsonObject);
                return await TratarRetornoOperacao<bool>(httpResponse);
            }
        }
        /// <summary>
        /// Same request shape as AprovarLancamentos, sent to the reject operation; the boolean
        /// comes straight from TratarRetornoOperacao.
        /// </summary>
        public async Task<bool> NegarLancamentos(long idUsuario, long idEmpresa, IEnumerable<AprovacaoLancamento> lancamentos)
        {
            using (HttpClient httpClient = new HttpClient())
            {
                var jsonObject = JsonConvert.SerializeObject(new
                {
                    Chave = "TalleVex",
                    IdUsuario = idUsuario,
                    IdEmpresa = idEmpresa,
                    Lancamentos = lancamentos
                });

                httpClient.Timeout = TimeSpan.FromMinutes(2);
                var httpResponse = await ExecutaOperacaoServidorPost(httpClient, "OperacaoNegarLancamentos", jsonObject);
                return await TratarRetornoOperacao<bool>(httpResponse);
            }
        }
    }
    /// <summary>
    /// Request body for the payables/receivables report; property names become JSON keys, so
    /// renaming one changes what the server receives.
    /// </summary>
    public class ParametroRelatorioContasPagarReceberDTO
    {
        public long IdEmpresa
        {
            get; set;
        }
        public DateTime DataInicio
        {
            get; set;
        }
        public DateTime DataTermino
        {
            get; set;
        }
        public string IdsParceiros
        {
            get; set;
        }
    }
    /// <summary>
    /// Request body for the partners-without-activity report; QuantidadeDias carries the dias
    /// argument.
    /// </summary>
    public class ParametroRelatorioParceiroNegocioSemMovimentoDTO
    {
        public long IdEmpresa
        {
            get; set;
        }
        public int QuantidadeDias
        {
            get; set;
        }
    }
    /// <summary>
    /// Request body for the billing fallback and dashboard calls; both requests send this same
    /// serialized object.
    /// </summary>
    public class ParametroRelatorioFaturamentoDTO
    {
        public long IdEmpresa
        {
            get; set;
        }
        public DateTime DataInicio
        {
            get; set;
        }
        public DateTime DataTermino
        {
            get; set;
        }
    }
}
