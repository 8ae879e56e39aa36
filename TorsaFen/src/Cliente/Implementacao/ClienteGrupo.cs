/*
 * Loads the groups of a company through a GET action and returns them as IGrupo.
 */
using TorsaFen.Meta.Cliente.Interface.Relatorios;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Modelo.Enumerable;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace TorsaFen.Meta.Cliente.Implementacao
{
    public class ClienteGrupo : ClienteBase, IClienteGrupo
    {
        #region Métodos

        public async Task<IList<IGrupo>> ObterTodosGruposPorEmpresa(long idEmpresa)
        {
            using (HttpClient httpClient = new HttpClient())
            {
                ParametroGrupo parametro = new ParametroGrupo() { IdEmpresa = idEmpresa };
                var json = JsonConvert.SerializeObject(parametro);
                httpClient.Timeout = new TimeSpan(0, 10, 0);
                // This overload takes the CNPJ from the logged-in user; the company id in the JSON
                // comes from the caller.
                Uri url = ObterAcaoServidor(EAcaoCliente.ObterGrupos, json);
                HttpResponseMessage response = await httpClient.GetAsync(url);

                var grupos = await TratarRetornoOperacao<IList<Grupo>>(response);
                // A null or empty reply falls through to the empty list after the using block, so
                // the method never returns null.
                if (grupos != null && grupos.Count > 0)
                    return grupos.Cast<IGrupo>().ToList();
            }
            return new List<IGrupo>();
        }
        #endregion
    }
    
    /// <summary>
    /// JSON parameter carrying the company id.
    /// </summary>
    public class ParametroGrupo
    {
        public long IdEmpresa { get; set; }
    }
}
