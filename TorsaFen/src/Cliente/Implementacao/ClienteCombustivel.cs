/*
 * Fetches a company's active fuels through an operation POST. Rows that share description, Id and
 * IdCombustivel are merged into one entry with their balances added.
 */
using TorsaFen.Meta.Cliente.Interface.Relatorios;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Utilitarios;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace TorsaFen.Meta.Cliente.Implementacao
{
    public class ClienteCombustivel : ClienteBase, IClienteCombustivel
    {
        #region Métodos Públicos

        public async Task<IList<Combustivel>> ObterTodosCombustiveis(long idEmpresa)
        {
            try
            {
                using (HttpClient httpClient = new HttpClient())
                {
                    ParametroCombustiveisDTO parametroDTO = new ParametroCombustiveisDTO() { IdEmpresa = idEmpresa };
                    var json = JsonConvert.SerializeObject(parametroDTO);
                    // Ten-minute timeout, as in the other clients.
                    httpClient.Timeout = new TimeSpan(0, 10, 0);
                    HttpResponseMessage response = await this.ExecutaOperacaoServidorPost(httpClient, "OperacaoObterCombustiveisAtivosPorEmpresa", json);
                    IList<Combustivel> listaCombustiveis = await this.TratarRetornoOperacao<IList<Combustivel>>(response);
                    // A null result gives an empty list. Example: two rows for the same fuel with
                    // Saldo 100 and 50 come back as one Combustivel with Saldo 150, while rows
                    // that differ in any of the three key fields stay separate.
                    if (listaCombustiveis != null)
                    {
                        return listaCombustiveis
                            .GroupBy(x => new { x.DescricaoCombustivel, x.Id, x.IdCombustivel })
                            .Select(x => new Combustivel() { Id = x.Key.Id, IdCombustivel = x.Key.IdCombustivel, DescricaoCombustivel = x.Key.DescricaoCombustivel, Saldo = x.Sum(s => s.Saldo) })
                            .ToList();
                    }
                    return new List<Combustivel>();
                }
            }
            catch (Exception ex)
            {
                // Every failure, including server errors raised by TratarRetornoOperacao, is
                // rethrown as a SystemException whose text ends with the original message.
                throw new SystemException("Ocorreu um erro ao buscar os Combustíveis no Meta Server Global. Por favor, entre em contato com o Suporte da Lumaris Sistemas.\nMotivo: " + ex.Message);
            }
        }

        #endregion
    }

    /// <summary>
    /// Request body for the fuel query, serialized to JSON and sent as the operation's parameter.
    /// </summary>
    public class ParametroCombustiveisDTO
    {
        public long IdEmpresa { get; set; }
    }
}
