/*
 * Fetches the current stock detail of one fuel in one company. Both IDs are serialized to JSON and
 * turned into a GET address by ObterAcaoServidor with the ObterDadosRelatorioEstoqueAtual action.
 * The reply is decoded by TratarRetornoOperacao under a ten-minute timeout, and exceptions are not
 * caught here.
 */
using TorsaFen.Meta.Cliente.Interface.Relatorios;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Modelo.Enumerable;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace TorsaFen.Meta.Cliente.Implementacao.Relatorios
{
    public class ClienteRelatoriosEstoque : ClienteBase, IClienteRelatoriosEstoque
    {
        public async Task<IList<EstoqueAtualDetalhe>> ObterEstoqueAtualCombustivelPorId(long idEmpresa, long idCombustivel)
        {
            using (var httpClient = new HttpClient())
            {
                var parametros = JsonConvert.SerializeObject(new ParametroRelatorioEstoqueAtual()
                {
                    IdEmpresa = idEmpresa,
                    IdCombustivel = idCombustivel
                });
                httpClient.Timeout = new System.TimeSpan(0, 10, 0);

                var uri = ObterAcaoServidor(EAcaoCliente.ObterDadosRelatorioEstoqueAtual, parametros);
                var response = await httpClient.GetAsync(uri);

                return await TratarRetornoOperacao<IList<EstoqueAtualDetalhe>>(response);
            }
        }
    }

    /// <summary>
    /// Both IDs are always serialized, even when zero.
    /// </summary>
    public class ParametroRelatorioEstoqueAtual
    {
        public long IdEmpresa { get; set; }
        public long IdCombustivel { get; set; }
    }
}
