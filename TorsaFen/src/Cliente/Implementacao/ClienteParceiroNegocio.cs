/*
 * Client for business partners. Two GET actions list a company's partners, one operation POST
 * changes a partner's credit data, and an action POST stores a photo. The two listing methods
 * differ only in the action code they send, and both wrap any failure in a SystemException. The
 * update and photo methods let exceptions from TratarRetornoOperacao pass through unchanged. After
 * a successful photo upload, the logged-in user record kept by ArquivosSistema is rewritten so the
 * local copy matches the server.
 */
using TorsaFen.Meta.Cliente.Interface.Relatorios;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Modelo.Enumerable;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using TorsaFen.Meta.Arquivo;

namespace TorsaFen.Meta.Cliente.Implementacao
{
    public class ClienteParceiroNegocio : ClienteBase, IClienteParceiroNegocio
    {
        #region Implementação da interface

        /// <summary>
        /// Sends ObterParceirosNegocioPorEmpresa. ObterTodosParceirosPelaEmpresa below sends
        /// ObterTodosParceirosNegocioPorEmpresa with the same body; which partners each returns is
        /// decided by the server.
        /// </summary>
        public async Task<IList<ParceiroNegocio>> ObterParceirosPelaEmpresa(long idEmpresa)
        {
            try
            {
                using (HttpClient httpClient = new HttpClient())
                {
                    httpClient.Timeout = new TimeSpan(0, 10, 0);
                    ParametroParceiroNegocioDTO parametroDTO = new ParametroParceiroNegocioDTO() { IdEmpresa = idEmpresa };
                    var json = JsonConvert.SerializeObject(parametroDTO);
                    // GET overload that reads the CNPJ from the logged-in user; when there is
                    // none, the URI is null.
                    Uri url = ObterAcaoServidor(EAcaoCliente.ObterParceirosNegocioPorEmpresa, json);
                    HttpResponseMessage response = await httpClient.GetAsync(url);
                    return await TratarRetornoOperacao<IList<ParceiroNegocio>>(response);
                }
            }
            catch (Exception ex)
            {
                throw new SystemException("Ocorreu um erro ao buscar os Parceiros de Negócio no Meta Server Global. Por favor, entre em contato com o Suporte da Lumaris Sistemas.\nMotivo: " + ex.Message);
            }
        }

        public async Task<IList<ParceiroNegocio>> ObterTodosParceirosPelaEmpresa(long idEmpresa)
        {
            try
            {
                using (HttpClient httpClient = new HttpClient())
                {
                    httpClient.Timeout = new TimeSpan(0, 10, 0);
                    ParametroParceiroNegocioDTO parametroDTO = new ParametroParceiroNegocioDTO() { IdEmpresa = idEmpresa };
                    var json = JsonConvert.SerializeObject(parametroDTO);
                    Uri url = ObterAcaoServidor(EAcaoCliente.ObterTodosParceirosNegocioPorEmpresa, json);
                    HttpResponseMessage response = await httpClient.GetAsync(url);
                    return await TratarRetornoOperacao<IList<ParceiroNegocio>>(response);
                }
            }
            catch (Exception ex)
            {
                throw new SystemException("Ocorreu um erro ao buscar os Parceiros de Negócio no Meta Server Global. Por favor, entre em contato com o Suporte da Lumaris Sistemas.\nMotivo: " + ex.Message);
            }
        }

        public async Task<bool> AlterarInformacoesCreditoParceiroNegocio(ParceiroNegocio parceiro)
        {
            using (HttpClient httpClient = new HttpClient())
            {
                httpClient.Timeout = new TimeSpan(0, 10, 0);
                // The DTO is built from the partner itself, so only what its constructor copies is
                // sent.
                InformacoesCreditoParceiroDTO parametroDTO = new InformacoesCreditoParceiroDTO(parceiro);
                var json = JsonConvert.SerializeObject(parametroDTO);
                // Operation POST identified by name rather than an EAcaoCliente value; the CNPJ
                // comes from the logged-in user.
                HttpResponseMessage response = await this.ExecutaOperacaoServidorPost(httpClient, "OperacaoAlterarInformacoesCreditoParceiroNegocio", json);
                return await TratarRetornoOperacao<bool>(response);
            }
        }

        /// <summary>
        /// IdUsuario comes from the usuario argument, while the CNPJ comes from the logged-in
        /// user's company.
        /// </summary>
        public async Task<bool> ArmazenarFoto(IUsuario usuario, byte[] foto, int rotacao)
        {
            using (HttpClient httpClient = new HttpClient())
            {
                httpClient.Timeout = new TimeSpan(0, 10, 0);
                ParametroFotoParceiroNegocio parametro = new ParametroFotoParceiroNegocio { Foto = foto, IdUsuario = usuario.Id, Rotacao = rotacao };

                // Newtonsoft writes the byte array as a Base64 string inside the JSON.
                HttpResponseMessage response = await this.ObterAcaoServidorPost(httpClient, EAcaoCliente.ArmazenarFotoParceiroNegocio, JsonConvert.SerializeObject(parametro));
                
                bool sucesso = await TratarRetornoOperacao<bool>(response);
                // The user object and the stored logged-in user are updated only when the server
                // reports success; on false, neither changes.
                if (sucesso)
                {
                    usuario.Foto = foto;
                    usuario.Rotacao = rotacao;
                    // Saves the updated user, including photo and rotation, through
                    // ArquivosSistema.
                    ArquivosSistema.Instancia.GerarUsuarioLogado(usuario);
                }
                return sucesso;
            }
        }

        #endregion
    }

    #region Classes de Parametro

    /// <summary>
    /// JSON body for both listing actions.
    /// </summary>
    public class ParametroParceiroNegocioDTO
    {
        public long IdEmpresa { get; set; }
    }

    /// <summary>
    /// JSON body for the photo action; Rotacao is sent as given.
    /// </summary>
    public class ParametroFotoParceiroNegocio
    {
        public byte[] Foto { get; set; }
        public long IdUsuario { get; set; }
        public int Rotacao { get; set; }
    }

    #endregion
}
