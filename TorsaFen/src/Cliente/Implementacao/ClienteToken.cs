/*
 * Lists a company's Caixa records, generates a TokenMeta for a chosen set of them, lists a user's
 * tokens and removes an unused token. Each method posts a JSON body to a named server operation
 * with a ten-minute timeout. All except RemoverTokenNaoUtilizado decode through
 * TratarRetornoOperacao; that one reads the raw response itself. None catches exceptions.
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
    public class ClienteToken: ClienteBase, IClienteToken
    {
        public async Task<IList<Caixa>> ObterCaixas(long? idEmpresa) {
        
            using (var httpClient = new HttpClient())
            {
                var parametros = JsonConvert.SerializeObject(new {
                    IdEmpresa = idEmpresa
                });
                httpClient.Timeout = new System.TimeSpan(0, 10, 0);

                var response = await ExecutaOperacaoServidorPost(httpClient, "OperacaoCaixasPorEmpresa", parametros);

                return await TratarRetornoOperacao<IList<Caixa>>(response);
            }
        }

        /// <summary>
        /// Reads the body before checking the status and deserializes it as a JSON string only on
        /// success, so the server must send a quoted string literal. A non-success status returns
        /// string.Empty.
        /// </summary>
        public async Task<string> RemoverTokenNaoUtilizado(long? idToken) {

            using (var httpClient = new HttpClient())
            {
                var parametros = JsonConvert.SerializeObject(new
                {
                    IdToken = idToken
                });
                httpClient.Timeout = new System.TimeSpan(0, 10, 0);

                var response = await ExecutaOperacaoServidorPost(httpClient, "OperacaoRemoverTokenNaoUtilizado", parametros);

                var responseString = await response.Content.ReadAsStringAsync();

                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<string>(responseString);
                }
                else
                {
                    return string.Empty;
                }
            }
        }



        /// <summary>
        /// DataInicio is written in Newtonsoft's default ISO 8601 date format.
        /// </summary>
        public async Task<IList<TokenMeta>> ObterTokensPorUsuario(long idEmpresa, long idUsuario, DateTime dataInicio)
        {
            using (var httpClient = new HttpClient())
            {
                var parametros = JsonConvert.SerializeObject(new
                {
                    IdEmpresa = idEmpresa,
                    IdUsuario = idUsuario,
                    DataInicio = dataInicio
                });
                httpClient.Timeout = new System.TimeSpan(0, 10, 0);

                var response = await ExecutaOperacaoServidorPost(httpClient, "OperacaoObterTokensPorUsuario", parametros);

                return await TratarRetornoOperacao<IList<TokenMeta>>(response);
            }
        }

        /// <summary>
        /// Sends one item per Caixa carrying only its Id, plus the company, optional user and
        /// tempoValidade. An empty caixas list sends an empty Itens array, and a null one throws
        /// before any request.
        /// </summary>
        public async Task<TokenMeta> GerarToken(IEmpresa empresa, long? idUsuario, IList<Caixa> caixas, int tempoValidade)
        {
            using (var httpClient = new HttpClient())
            {

                ParametrCaixaDTO parametro = new ParametrCaixaDTO();

                parametro.IdUsuario = idUsuario;
                parametro.IdEmpresa = empresa.IdEmpresa;
                parametro.TempoValidade = tempoValidade;

                foreach (var item in caixas)
                {
                    parametro.Itens.Add( new ParametrCaixaItemDTO()
                    {
                        Id = item.Id
                    });                
                }


                string parametros = JsonConvert.SerializeObject(parametro);
                httpClient.Timeout = new System.TimeSpan(0, 10, 0);

                var response = await ExecutaOperacaoServidorPost(httpClient, "OperacaoGerarTokenPDV", parametros);

                return await TratarRetornoOperacao<TokenMeta>(response);


            }

        }
    }

    /// <summary>
    /// The constructor creates Itens so GerarToken can add items without a null check.
    /// </summary>
    class ParametrCaixaDTO
    {
        public ParametrCaixaDTO() {
            Itens = new List<ParametrCaixaItemDTO>();
        }
        public long? IdEmpresa { get; set; }
        public long? IdUsuario { get; set; }
        public int TempoValidade { get; set; }
        public IList<ParametrCaixaItemDTO> Itens { get; set; }
    }

    class ParametrCaixaItemDTO
    {
        public long? Id { get; set; }
    }
}
