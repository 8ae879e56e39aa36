/*
 * Asks the server for the active companies a user can reach, for a CNPJ supplied by the caller, so
 * it does not read the logged-in user.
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
    public class ClienteEmpresa : ClienteBase, IClienteEmpresa
    {
        #region Construtores

        public ClienteEmpresa()
        {
            this.Empresas = new List<IEmpresa>();
        }

        #endregion

        #region Atributos

        /// <summary>
        /// Starts as an empty list; ObterTodasEmpresasAtivas returns its result without storing it
        /// here.
        /// </summary>
        public IList<IEmpresa> Empresas { get; set; }

        #endregion

        #region Métodos

        public async Task<IList<IEmpresa>> ObterTodasEmpresasAtivas(string cnpj, long idUsuario)
        {
            using (HttpClient httpClient = new HttpClient())
            {
                ParametroEmpresasDTO parametroDTO = new ParametroEmpresasDTO() { IdUsuario = idUsuario };
                var json = JsonConvert.SerializeObject(parametroDTO);
                httpClient.Timeout = new TimeSpan(0, 10, 0);
                // Uses the overload that takes the CNPJ explicitly; only the user id goes in the
                // JSON.
                Uri url = ObterAcaoServidor(EAcaoCliente.ObterEmpresasAtivasPeloUsuario, cnpj, json);
                HttpResponseMessage response = await httpClient.GetAsync(url);

                // The server's list is read as concrete Empresa items and returned as IEmpresa.
                var empresas = await TratarRetornoOperacao<IList<Empresa>>(response);
                return empresas.Cast<IEmpresa>().ToList();
            }
        }

        #endregion
    }

    public class ParametroEmpresasDTO
    {
        public long IdUsuario { get; set; }
    }
}
