/*
 * Runs the login, permission, license, device and user-message calls. Each call opens its own
 * HttpClient with its own timeout, serializes a DTO or anonymous object to JSON, and decodes the
 * reply through TratarRetornoOperacao from ClienteBase. Login fans out: the public
 * ObterUsuarioPelosDadosDeAcesso starts one task per configured CNPJ. Each task runs the private
 * overload, which adds either a logged-in Usuario or an error-carrying Usuario to one shared list
 * under a lock. Calls given an IEmpresa or IUsuario send to that company's CNPJ. Ping,
 * ValidarLicenca, ArmazenarDispositivo and the login fan-out turn failures into results, while
 * ValidarPermissao and the message calls let exceptions reach the caller.
 */
using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.Cliente.Interface.Login;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Modelo.Configuracoes;
using TorsaFen.Meta.Modelo.Enumeradores;
using TorsaFen.Meta.Modelo.Enumerable;
using TorsaFen.Meta.Modelo.Login;
using TorsaFen.Meta.Modelo.Mensagem;
using TorsaFen.Meta.Modelo.Perfil;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace TorsaFen.Meta.Cliente.Implementacao
{
    public class ClienteLogin : ClienteBase, IClienteLogin
    {


        /// <summary>
        /// Returns the ExisteCNPJ flag of the reply decoded as RetornoPing. The 10-second timeout
        /// and every exception, whether from the request or the decoding, end as false, so false
        /// does not tell an unknown CNPJ from an unreachable server.
        /// </summary>
        public async Task<bool> Ping(string cnpj)
        {
            try
            {
                using (var httpClient = new HttpClient())
                {
                    httpClient.Timeout = new System.TimeSpan(0, 0, 10);

                    var uri = ObterPingServidor(cnpj);


                    var response = await httpClient.GetAsync(uri);

                    return (await TratarRetornoOperacao<RetornoPing>(response)).ExisteCNPJ;
                }

            }
            catch (Exception ex) {
                return false;
            }
        }

        /// <summary>
        /// Tries the credentials against every CNPJ in the configured list at the same time. An
        /// empty configuration gives an empty list, and a CNPJ whose decoded user is null adds
        /// nothing. Entries come in completion order, not list order, and failed ones carry the
        /// exception in ErroLogin, so callers must check that property before using an entry.
        /// </summary>
        public async Task<IList<IUsuario>> ObterUsuarioPelosDadosDeAcesso(string login, string senha)
        {
            IList<IUsuario> usuarios = new List<IUsuario>();
            IList<ConfiguracaoCNPJ> listaConfiguracoes = ArquivosSistema.Instancia.PegarListaCNPJ;

            IList<Task> tarefas = new List<Task>();

            foreach (ConfiguracaoCNPJ item in listaConfiguracoes)
            {
                var task = Task.Run(async () =>
                {
                    await ObterUsuarioPelosDadosDeAcesso(item.CNPJ, login, senha, usuarios);
                });
                tarefas.Add(task);
            }            

            // WhenAll waits for every login. The private overload catches its own exceptions, so
            // the list is complete once this returns.
            await Task.WhenAll(tarefas);
            return usuarios;         

        }

        public async Task<IList<PerfilAcaoTalleVex>> ObterPerfilUsuarioLogado(IUsuario usuario)
        {
            try
            {
                
                using (var httpClient = new HttpClient())
                {
                    httpClient.Timeout = new System.TimeSpan(0, 0, 40);
                    string parametros = JsonConvert.SerializeObject(new
                    {
                        IdUsuario = usuario.Id,
                        IdEmpresa = usuario.Empresa.IdEmpresa,
                    });

                    var response = await ExecutaOperacaoServidorPost(httpClient, "OperacaoObterPerfilTalleVex", parametros, usuario.Empresa.CNPJEmpresa);

                    return await TratarRetornoOperacao< IList<PerfilAcaoTalleVex>>(response);
                }
            }
            // Servidor sem a operação de perfil: todas as ações liberadas. O tempo esgotado
            // (TaskCanceledException) segue como os outros erros.
            catch (System.OperationCanceledException ex) when (!(ex is TaskCanceledException))
            {
                // The when filter is needed because TaskCanceledException derives from
                // OperationCanceledException. The loop builds one entry per EAcaoTalleVex value,
                // each with Senha set to false.
                IList<PerfilAcaoTalleVex> perfis = new List<PerfilAcaoTalleVex>();

                foreach (EAcaoTalleVex item in Enum.GetValues(typeof(EAcaoTalleVex)))
                {
                    var perfil = new PerfilAcaoTalleVex();
                    perfil.Acao = item;
                    perfil.Senha = false;
                    perfis.Add(perfil);
                }

                return perfis;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Posts login, password, action and company ID to the company's server with a 30-second
        /// timeout. There is no catch, so network, timeout and decoding errors reach the caller
        /// instead of becoming false.
        /// </summary>
        public async Task<bool> ValidarPermissao(EAcaoTalleVex acao, string login, string senha, IEmpresa empresa)
        {
            using (var httpClient = new HttpClient())
            {

                httpClient.Timeout = new System.TimeSpan(0, 0, 30);

                var parametros = JsonConvert.SerializeObject(new
                {
                    Login = login,
                    Senha = senha,
                    Acao = acao,
                    IdEmpresa = empresa.IdEmpresa
                });
                var response = await ExecutaOperacaoServidorPost(httpClient, "OperacaoValidarPermissaoTalleVex", parametros, empresa.CNPJEmpresa);

                return await TratarRetornoOperacao<bool>(response);
            }
        }

        /// <summary>
        /// Has three outcomes. A success status gives the deserialized Licenca and any other status
        /// gives null. Any exception gives a built Licenca marked valid, not blacklisted and not
        /// reset, with a no-access message. Callers must handle null apart from the offline case.
        /// </summary>
        public async Task<Licenca> ValidarLicenca (string cnpj)
        {
            try
            {

                using (var httpClient = new HttpClient())
                {
                    httpClient.Timeout = new System.TimeSpan(0, 0, 10);

                    // A configuração TORSAFEN_LICENCA aponta o servidor de licenças; sem ela vale o endereço fixo.
                    var enderecoLicenca = Environment.GetEnvironmentVariable("TORSAFEN_LICENCA") ?? "http://licencas.example:8083/";
                    // The path is appended straight after the base address, so a configured value
                    // must end with a slash, or the last base segment and "protecao" run together.
                    var uri = new Uri($"{enderecoLicenca}protecao/statuslicense/{cnpj}/33554432");


                    var response = await httpClient.GetAsync(uri);

                    if (response.IsSuccessStatusCode)
					{
                        var responseString = await response.Content.ReadAsStringAsync();
                        // The body is deserialized directly rather than through
                        // TratarRetornoOperacao, so it must match the Licenca shape itself.
                        return JsonConvert.DeserializeObject<Licenca>(responseString);
                    }
                    else
					{
                        return null;
					}
                }

            }
            catch (Exception)
            {
                return new Licenca() { LicenseIsValid = true, BlackList = false, ExpiredReset = false, CNPJ = cnpj, Message = "Sem acesso ao servidor" };
            }
        }

        /// <summary>
        /// Every exception, including a timeout or one raised while decoding, is swallowed, and the
        /// boolean result is discarded. Completing this task therefore says nothing about whether
        /// the device was stored.
        /// </summary>
        public async Task ArmazenarDispositivo(string userID, string pushToken)
        {
            try
            {
                using (var httpClient = new HttpClient())
                {
                    httpClient.Timeout = new System.TimeSpan(0, 0, 30);
                    var parametros = JsonConvert.SerializeObject(new
                    {
                        UserID = userID,
                        PushToken = pushToken,
                    });

                    var response = await ExecutaOperacaoServidorPost(httpClient, "OperacaoArmazenarDispositivo", parametros);

                    await TratarRetornoOperacao<bool>(response);
                }
            }
            catch (Exception ex)
            {}
        }

        public async Task<IEnumerable<MensagemUsuario>> ObterMensagemUsuario(long idUsuario, long idEmpresa)
        {
            using (var httpClient = new HttpClient())
            {
                httpClient.Timeout = new System.TimeSpan(0, 0, 30);
                var parametros = JsonConvert.SerializeObject(new
                {
                    IdUsuario = idUsuario,
                    IdEmpresa = idEmpresa
                });

                var response = await ExecutaOperacaoServidorPost(httpClient, "OperacaoObterMensagensPendentesPorUsuario", parametros);

                return await TratarRetornoOperacao< IEnumerable <MensagemUsuario >>(response);
            }

        }

        public async Task<bool> ApagarMensagemUsuario(MensagemUsuario mensagem)
        {
            using (var httpClient = new HttpClient())
            {
                var parametros = JsonConvert.SerializeObject(new
                {
                    Id = mensagem.Id
                });

                // Setting Timeout here still works because it comes before the request is sent;
                // HttpClient rejects a change once it has started a request.
                httpClient.Timeout = new System.TimeSpan(0, 2, 0);

                HttpResponseMessage response = await ExecutaOperacaoServidorPost(httpClient, "OperacaoExcluirMensagemUsuario", parametros);

                return await TratarRetornoOperacao<bool>(response);
            }
        }

        /// <summary>
        /// Logs in against one CNPJ and appends the outcome to the shared list. The outcome is
        /// either the decoded Usuario with its active companies attached or, on any exception, a
        /// new Usuario holding that exception in ErroLogin.
        /// </summary>
        private async Task ObterUsuarioPelosDadosDeAcesso(string cnpj, string login, string senha, IList<IUsuario> usuarios)
        {
            try
            {                

                using (var httpClient = new HttpClient())
                {                   

                    string parametros = JsonConvert.SerializeObject(new ParametroLoginDTO(login, senha));
                    httpClient.Timeout = new System.TimeSpan(0, 0, 30);

                    HttpResponseMessage response = await ObterAcaoServidorPost(httpClient, EAcaoCliente.ProcessarLoginTalleVex, parametros, cnpj);

                    Usuario usuario = await TratarRetornoOperacao<Usuario>(response);

                    if (usuario != null)
                    {
                        var client = FactoryClienteRest.Instancia.Empresa;


                        // The companies come from the company client for the same CNPJ and user
                        // ID. An exception here sends the whole entry down the error path even
                        // though the login itself succeeded.
                        usuario.Empresas = await client.ObterTodasEmpresasAtivas(cnpj, usuario.Id);

                        foreach (IEmpresa empresa in usuario.Empresas)
                        {
                            empresa.Usuario = usuario;
                        }
                        // The lock is required because the tasks from the public overload add to
                        // the same List concurrently, and List is not safe for concurrent writes.
                        // The error path locks the same object.
                        lock (usuarios)
                        {
                            usuarios.Add(usuario);
                        }
                    }
                }
            }      
            catch (Exception ex)
            {
                IUsuario usuario = new Usuario();
                usuario.ErroLogin = ex;
                lock (usuarios)
                {
                    usuarios.Add(usuario);
                }

            }
            

        }
    }

    /// <summary>
    /// The constructor takes the login first and the password second, and the JSON carries them as
    /// Usuario and Senha.
    /// </summary>
    public class ParametroLoginDTO
    {
        public ParametroLoginDTO(string usuario, string senha)
        {
            Senha = senha;
            Usuario = usuario;
        }

        public string Usuario { get; set; }

        public string Senha { get; set; }
    }

    /// <summary>
    /// A reply without ExisteCNPJ deserializes with it left false.
    /// </summary>
    public class RetornoPing
    {
        public bool ExisteCNPJ { get; set; }
    }
}
