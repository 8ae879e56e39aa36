/*
 * Client for merchandise reports. Each method serializes its parameters to JSON and passes them,
 * with an EAcaoCliente value, to ObterAcaoServidor, which builds a Uri. It then sends a GET to
 * that Uri and lets TratarRetornoOperacao deserialize the reply. These requests carry no body, so
 * the parameters reach the server only through the built Uri. Each call owns its HttpClient with a
 * ten-minute timeout.
 */
using TorsaFen.Meta.Cliente.Interface.Relatorios;
using TorsaFen.Meta.Modelo.Enumerable;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Net.Http;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using TorsaFen.Meta.Modelo;

namespace TorsaFen.Meta.Cliente.Implementacao.Relatorios
{
    public class ClienteRelatoriosMercadoria : ClienteBase, IClienteRelatoriosMercadoria
    {
        /// <summary>
        /// Fetches the most recent inbound invoices for one fuel item of the given company.
        /// </summary>
        public async Task<IList<NotaEntrada>> ObterUltimasNotasEntrada(long idEmpresa, long idCombustivel)
        {
            using (HttpClient httpClient = new HttpClient())
            {
                ParametroRelatorioInformacoesMercadoriaUltimasNotasEntrada dto = new ParametroRelatorioInformacoesMercadoriaUltimasNotasEntrada
                {
                    IdEmpresa = idEmpresa,
                    IdCombustivel = idCombustivel
                };

                string jsonObject = JsonConvert.SerializeObject(dto);

                httpClient.Timeout = TimeSpan.FromMinutes(10);
                Uri uriAcaoServidor = ObterAcaoServidor(EAcaoCliente.ObterDadosRelatorioInformacoesMercadoriaUltimasNotasEntrada, jsonObject);
                // GetAsync sends no body, so the JSON built above travels only inside
                // uriAcaoServidor.
                var httpResponse = await httpClient.GetAsync(uriAcaoServidor);
                return await TratarRetornoOperacao<IList<NotaEntrada>>(httpResponse);
            }
        }
        /// <summary>
        /// idGrupo, idSubGrupo and idsSubGrupos are all sent together without checks; this method
        /// does not choose between the single subgroup and the list.
        /// </summary>
        public async Task<IList<InformacoesMercadoria>> ObterInformacoesMercadoria(long idEmpresa, long idGrupo, long idSubGrupo, string idsSubGrupos)
        {
            using (HttpClient httpClient = new HttpClient())
            {
                ParametroRelatorioInformacoesMercadoria dto = new ParametroRelatorioInformacoesMercadoria
                {
                    IdEmpresa = idEmpresa,
                    IdGrupo = idGrupo,
                    IdSubGrupo = idSubGrupo,
                    IdsSubGrupos = idsSubGrupos
                };

                string jsonObject = JsonConvert.SerializeObject(dto);

                httpClient.Timeout = TimeSpan.FromMinutes(10);
                Uri uriAcaoServidor = ObterAcaoServidor(EAcaoCliente.ObterDadosRelatorioInformacoesMercadoria, jsonObject);
                var httpResponse = await httpClient.GetAsync(uriAcaoServidor);
                return await TratarRetornoOperacao<IList<InformacoesMercadoria>>(httpResponse);
            }
        }
    }
    /// <summary>
    /// Property names become JSON keys inside the Uri from ObterAcaoServidor, so renaming one
    /// changes the request.
    /// </summary>
    public class ParametroRelatorioInformacoesMercadoria
    {
        public long IdGrupo
        {
            get; set;
        }
        public long IdEmpresa
        {
            get; set;
        }
        public long IdSubGrupo
        {
            get; set;
        }
        public string IdsSubGrupos
        {
            get; set;
        }
    }
    public class ParametroRelatorioInformacoesMercadoriaUltimasNotasEntrada
    {
        public long IdEmpresa
        {
            get; set;
        }
        public long IdCombustivel
        {
            get; set;
        }
    }
}
