/*
 * Registers a device token with the server through a plain GET and reads the reply as a JSON
 * boolean.
 */
using TorsaFen.Meta.Cliente.Interface.Relatorios;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace TorsaFen.Meta.Cliente.Implementacao
{
    public class ClienteDispositivo : ClienteBase, IClienteDispositivo
    {
        #region Métodos

        public async Task<bool> RegistrarTokenServidor(string guidDisp, string tokenDisp)
        {
            try
            {
                using (HttpClient httpClient = new HttpClient())
                {
                    httpClient.Timeout = new TimeSpan(0, 10, 0);
                    string metodo = string.Format("persistiu?guidDisp={0}&tokenDisp={1}", guidDisp, tokenDisp);
                    Uri url = ObterCaminhoServidor(metodo);
                    // This reply does not go through TratarRetornoOperacao, so the body must be a
                    // bare JSON boolean and a server error object is not recognised as one.
                    HttpResponseMessage response = await httpClient.GetAsync(url);
                    if (response.IsSuccessStatusCode)
                    {
                        string result = await response.Content.ReadAsStringAsync();
                        return JsonConvert.DeserializeObject<bool>(result);
                    }
                    else
                    {
                        // Any failing status becomes an exception naming the status code; the
                        // catch below rethrows it without changing its type.
                        throw new Exception(string.Format("Houve um erro ao registrar o Token no servidor. {0}", response.StatusCode));
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion
    }
}
