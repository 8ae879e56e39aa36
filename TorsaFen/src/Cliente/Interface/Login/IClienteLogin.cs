using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Modelo.Enumeradores;
using TorsaFen.Meta.Modelo.Login;
using TorsaFen.Meta.Modelo.Mensagem;
using TorsaFen.Meta.Modelo.Perfil;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TorsaFen.Meta.Cliente.Interface.Login
{
    /// <summary>
    /// Client contract for the login flow: connectivity, credentials, profile, permissions,
    /// licence, device and user messages.
    /// </summary>
    public interface IClienteLogin
    {
        /// <summary>
        /// Executa a validacao de conexao.
        /// </summary>
        /// <param name="cnpj"></param>
        /// <returns></returns>
        Task<bool> Ping(string cnpj);

        /// <summary>
        /// Obtem os usuarios pelos dados de acesso.
        /// </summary>
        /// <param name="login"></param>
        /// <param name="senha"></param>
        /// <returns></returns>

        Task<IList<IUsuario>> ObterUsuarioPelosDadosDeAcesso(string login, string senha);

        /// <summary>
        /// Executa a consulta dos dados do perfil do usuario logado
        /// </summary>
        /// <param name="usuario">IUsuario logado</param>
        /// <returns>IList<PerfilAcaoTalleVex></returns>
        Task<IList<PerfilAcaoTalleVex>> ObterPerfilUsuarioLogado(IUsuario usuario);

        /// <summary>
        /// Valida se o usuario logado tem permissao para execuar a acao informada
        /// </summary>
        /// <param name="acao">EAcaoTalleVex.Id </param>
        /// <param name="login">IUsuario.login</param>
        /// <param name="senha">IUsuario.senha</param>
        /// <param name="empresa">IEmpresa a qual o usuario esta acessando</param>
        /// <returns>bool</returns>
        Task<bool> ValidarPermissao(EAcaoTalleVex acao, string login, string senha, IEmpresa empresa);
        /// <summary>
        /// Licence lookup keyed by the company CNPJ, the same key used by Ping.
        /// </summary>
        Task<Licenca> ValidarLicenca(string cnpj);

        /// <summary>
        /// Associates a push token with a user identifier so notifications can reach this device.
        /// </summary>
        Task ArmazenarDispositivo(string userID, string pushToken);
        /// <summary>
        /// Messages are scoped to a user within one company, so both ids are required.
        /// </summary>
        Task<IEnumerable<MensagemUsuario>> ObterMensagemUsuario(long idUsuario, long idEmpresa);

        /// <summary>
        /// Returns false when the message could not be removed.
        /// </summary>
        Task<bool> ApagarMensagemUsuario(MensagemUsuario mensagem);

    }
}
