/*
 * Reads price types and changes fuel prices. The first two methods serialize a
 * ParametroTipoPrecoDTO, hand it to ObterAcaoServidor with an EAcaoCliente action and send a GET
 * to the resulting address. The third posts a separate one-field DTO to a named operation. Every
 * reply goes through TratarRetornoOperacao, and no method catches exceptions, so timeouts and
 * server errors reach the caller.
 */
using TorsaFen.Meta.Cliente.Interface.Relatorios;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Modelo.Enumerable;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace TorsaFen.Meta.Cliente.Implementacao
{
    public class ClienteTipoPreco: ClienteBase, IClienteTipoPreco
    {

        public async Task<IList<TipoPreco>> ObterTodosTiposPrecoMercadoriaPorEmpresa(long idEmpresa, long idCombustivel)
        {
            using (var httpClient = new HttpClient())
            {
                // Only the company and fuel IDs are set, but the rest of the DTO still serializes
                // with its defaults: IdTipoPreco 0, IdUsuario null and Preco 0.
                var parametros = JsonConvert.SerializeObject(new ParametroTipoPrecoDTO()
                {
                    IdEmpresa = idEmpresa,
                    IdCombustivel = idCombustivel
                });
                httpClient.Timeout = new System.TimeSpan(0, 10, 0);

                var uri = ObterAcaoServidor(EAcaoCliente.ObterTiposPrecoAtivosPorEmpresa, parametros);
                var response = await httpClient.GetAsync(uri);

                return await TratarRetornoOperacao<List<TipoPreco>>(response);
            }
        }


        public async Task<bool> TrocarPreco(IEmpresa empresa, Combustivel combustivel, TipoPreco tipoPreco, decimal preco, long? idUsuario)
        {
            using (var httpClient = new HttpClient())
            {
                // The fuel ID sent is IdCombustivelVersoes, and a null idUsuario is written as
                // null.
                var parametros = JsonConvert.SerializeObject(new ParametroTipoPrecoDTO()
                {
                    IdEmpresa = empresa.IdEmpresa,
                    IdCombustivel = combustivel.IdCombustivelVersoes,
                    IdTipoPreco = tipoPreco.IdTipoPreco,
                    Preco = preco,
                    IdUsuario = idUsuario
                });
                httpClient.Timeout = new System.TimeSpan(0, 10, 0);

                var uri = ObterAcaoServidor(EAcaoCliente.TrocaPrecoCombustivel, parametros);
                var response = await httpClient.GetAsync(uri);

                return await TratarRetornoOperacao<bool>(response);
            }
        }


        /// <summary>
        /// Uses POST with a two-minute timeout and decodes a List, returned through the IList
        /// interface.
        /// </summary>
        public async Task<IList<TipoPreco>> ObterTodosTiposPrecoAtivos(long idEmpresa)
        {
            using (var httpClient = new HttpClient())
            {
                httpClient.Timeout = new System.TimeSpan(0, 2, 0);

                var parametros = JsonConvert.SerializeObject(new ParametroBuscaTipoPrecoDTO()
                {
                    IdEmpresa = idEmpresa
                });

                HttpResponseMessage response = await ExecutaOperacaoServidorPost(httpClient, "OperacaoObterTodosTiposDePrecoAtivos", parametros);

                return await TratarRetornoOperacao<List<TipoPreco>>(response);
            }


        }
    }

    public class ParametroBuscaTipoPrecoDTO
    {
        public long IdEmpresa { get; set; }
    }

    /// <summary>
    /// Shared by the price-type list and the price change, so every field appears in the JSON
    /// whichever call builds it.
    /// </summary>
    public class ParametroTipoPrecoDTO
    {
        public long IdEmpresa { get; set; }
        public long IdCombustivel { get; set; }
        public long IdTipoPreco { get; set; }
        public long? IdUsuario { get; set; }
        public decimal Preco { get; set; }
    }
}
