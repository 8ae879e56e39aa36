/*
 * Shared plumbing for the REST clients: builds server URIs, sends POSTs to ExecutarJsonPost, and
 * turns replies into typed results or exceptions. A request is either a GET whose query string
 * carries the app key, CNPJ, numeric action code and escaped JSON, or a POST whose body is a
 * serialized ParametroBase. Overloads without a CNPJ take it from the logged-in user's company in
 * ArquivosSistema. Replies go through TratarRetornoOperacao, which unwraps the JSON, lets
 * TratarErroServidor raise a server error, and deserializes the rest.
 */
using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Modelo.Enumerable;
using TorsaFen.Meta.Modelo.Parametros;
using TorsaFen.Meta.Utilitarios;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace TorsaFen.Meta.Cliente.Implementacao
{
    public class ClienteBase
    {
        // A configuração TORSAFEN_SERVIDOR aponta o servidor; sem ela vale o endereço fixo.
        private static string EnderecoServidor => Environment.GetEnvironmentVariable("TORSAFEN_SERVIDOR") ?? "http://servidor.example:8012/ServicosTalleVex/";

        #region Métodos 
        /// <summary>
        /// Appends the method path directly to the server address, so metodo can carry its own
        /// query string, as ClienteDispositivo does.
        /// </summary>
        protected Uri ObterCaminhoServidor(string metodo)
        {
            return new Uri(EnderecoServidor + metodo);
        }

        protected Uri ObterPingServidor(string cnpj)
        {
            string endereco = string.Format("{0}Ping?cnpj={1}", EnderecoServidor, cnpj);
            return new Uri(endereco);
        }

        /// <summary>
        /// Returns null instead of a URI when no user is logged in or the user has no company;
        /// otherwise delegates with that company's CNPJ.
        /// </summary>
        protected Uri ObterAcaoServidor(EAcaoCliente acao, string parametro)
        {
            IUsuario usuario = ArquivosSistema.Instancia.ObterUsuarioLogado();
            if (usuario != null && usuario.Empresa != null)
            {
                var cnpj = usuario.Empresa.CNPJEmpresa;
                return ObterAcaoServidor(acao, cnpj, parametro);
            }
            return null;
        }

        /// <summary>
        /// Needs a logged-in user with a company, because the CNPJ is read from it.
        /// </summary>
        protected async Task<HttpResponseMessage> ObterAcaoServidorPost(HttpClient httpClient, EAcaoCliente acao, string json)
        {
            var usuario = ArquivosSistema.Instancia.ObterUsuarioLogado();

            return await this.ObterAcaoServidorPost(httpClient, acao, json, usuario.Empresa.CNPJEmpresa);
        }

        /// <summary>
        /// Uses the same ExecutarJsonPost endpoint as ExecutaOperacaoServidorPost; only the
        /// ParametroBase constructor differs: it takes an EAcaoCliente here and an operation name
        /// there.
        /// </summary>
        protected async Task<HttpResponseMessage> ObterAcaoServidorPost(HttpClient httpClient, EAcaoCliente acao, string json, string cnpj)
        {
            ParametroBase parametroBase = new ParametroBase(acao, json, cnpj);

            var uri = new Uri(string.Format(ClienteBase.EnderecoServidor + "ExecutarJsonPost"));
            var content = new StringContent(JsonConvert.SerializeObject(parametroBase));
            return await httpClient.PostAsync(uri, content);
        }

        protected async Task<HttpResponseMessage> ExecutaOperacaoServidorPost(HttpClient httpClient, string operacao, string json)
        {
            var usuario = ArquivosSistema.Instancia.ObterUsuarioLogado();

            return await this.ExecutaOperacaoServidorPost(httpClient, operacao, json, usuario.Empresa.CNPJEmpresa);
        }

        protected async Task<HttpResponseMessage> ExecutaOperacaoServidorPost(HttpClient httpClient, string operacao, string json, string cnpj)
        {
            ParametroBase parametroBase = new ParametroBase(operacao, json, cnpj);

            var uri = new Uri(string.Format(ClienteBase.EnderecoServidor + "ExecutarJsonPost"));
            var content = new StringContent(JsonConvert.SerializeObject(parametroBase));
            return await httpClient.PostAsync(uri, content);
        }

        /// <summary>
        /// The action goes out as its numeric enum value. Only the JSON parameter is escaped,
        /// because it sits inside the query string. The app key from ArquivosSistema is sent as
        /// identificador.
        /// </summary>
        protected Uri ObterAcaoServidor(EAcaoCliente acao, string cnpj, string parametro)
        {
            string chaveAplicativo = ArquivosSistema.Instancia.ObterChaveAplicativo();

            return new Uri(string.Format("{0}ExecutarJson?identificador={1}&cnpj={2}&acao={3}&json={4}", ClienteBase.EnderecoServidor, chaveAplicativo, cnpj, (long)acao, Uri.EscapeDataString(parametro)));
        }

        /// <summary>
        /// A successful body is JSON text wrapped in a JSON string, so it is read twice, first to a
        /// string and then to T. Between the two reads, TratarErroServidor can throw a server
        /// error. If anything in the try fails, the catch calls TratarErroServidor again, so a
        /// server message or the not-implemented signal surfaces as itself; any other failure is
        /// wrapped in a SystemException that carries its message.
        /// </summary>
        protected async Task<T> TratarRetornoOperacao<T>(HttpResponseMessage response)
        {
            string strRetorno = await response.Content.ReadAsStringAsync();
            if (response.IsSuccessStatusCode)
            {
                var json = string.Empty;
                try
                {
                    json = JsonConvert.DeserializeObject<string>(strRetorno);
                    ClienteBase.TratarErroServidor(json);
                    return JsonConvert.DeserializeObject<T>(json);
                }
                catch (Exception ex)
                {
                    ClienteBase.TratarErroServidor(json);
                    throw new SystemException("Ocorreu um erro ao processar o retorno da solicitação. Motivo: " + ex.Message);
                }
            }
            else
            {
                // A 404 becomes NotImplementedException. Any other failing status becomes a
                // generic SystemException, and the body read above is ignored.
                if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    throw new NotImplementedException();
                }
                else
                {
                    throw new SystemException("Ocorreu um erro ao processar o retorno da solicitação. Por favor, entre em contato com o suporte da RalviLor Sistema.");
                }
            }
        }

        /// <summary>
        /// Throws only when json reads as an error object: OperationCanceledException for the two
        /// not-implemented codes, or SystemException carrying Mensagem. Newtonsoft's parse errors
        /// don't derive from SystemException, so a reply such as a list reaches the last catch and
        /// is ignored. An ordinary object with no CodigoErro or Mensagem also passes.
        /// </summary>
        private static void TratarErroServidor(string json)
        {
            try
            {
                ErroMessage erroServidor = JsonConvert.DeserializeObject<ErroMessage>(json);
                if (erroServidor != null)
                {
                    if ((erroServidor.CodigoErro == "DeserializationFailed") || (erroServidor.CodigoErro == "NAOIMPLEMENTADO"))
                    {
                        throw new OperationCanceledException("FUNCIONALIDADE NÃO IMPLEMENTADA");
                    }
                    else if (!string.IsNullOrWhiteSpace(erroServidor.Mensagem))
                    {
                        throw new SystemException(erroServidor.Mensagem);
                    }
                }
            }
            catch (OperationCanceledException ex)
            {
                throw ex;
            }
            catch (SystemException ex)
            {
                throw ex;
            }
            catch (Exception)
            {
            }
        }

        #endregion
    }

    /// <summary>
    /// Shape of the error object the server may send in place of a result; only CodigoErro and
    /// Mensagem are read here.
    /// </summary>
    public class ErroMessage
    {
        public string Mensagem { get; set; }

        public string StackTrace { get; set; }

        public string CodigoErro { get; set; }
    }
}
