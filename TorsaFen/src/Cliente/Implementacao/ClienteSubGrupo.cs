/*
 * Fetches the subgroups of one group in one company by posting both IDs as JSON to
 * OperacaoObterSubGrupo, with a ten-minute timeout, and returns them as interface references.
 */
using TorsaFen.Meta.Cliente.Interface.Relatorios;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Modelo.Enumerable;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace TorsaFen.Meta.Cliente.Implementacao
{
    public class ClienteSubGrupo : ClienteBase, IClienteSubGrupo
    {
        public async Task<IList<ISubGrupo>> ObterTodosSubGruposPorEmpresa(long idEmpresa, long idGrupo)
        {

            using(var httpClient = new HttpClient())
            {
                var parametros = JsonConvert.SerializeObject(new ParametroSubGrupo()
                {
                    IdEmpresa = idEmpresa,
                    IdGrupo = idGrupo
                });
                httpClient.Timeout = new System.TimeSpan(0,10,0);

                HttpResponseMessage response = await ExecutaOperacaoServidorPost(httpClient, "OperacaoObterSubGrupo", parametros);
                
                var informacoes = await TratarRetornoOperacao<IList<SubGrupo>>(response);
                // The reply is decoded as concrete SubGrupo objects and cast to ISubGrupo. A null
                // result becomes an empty list, so this method never returns null.
                return informacoes != null ? informacoes.Cast<ISubGrupo>().ToList() : new List<ISubGrupo>();
            }
            
        }
    }

    public class ParametroSubGrupo
    {
        public long IdGrupo { get; set; }
        public long IdEmpresa { get; set; }
    }
}
