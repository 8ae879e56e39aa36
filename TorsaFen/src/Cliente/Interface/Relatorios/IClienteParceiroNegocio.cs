/*
 * Declares the asynchronous partner operations for one company: two list queries, a credit update
 * on a ParceiroNegocio and photo storage with a rotation int. Both writes report success as a
 * bool.
 */
using TorsaFen.Meta.Modelo;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TorsaFen.Meta.Cliente.Interface.Relatorios
{
    public interface IClienteParceiroNegocio
    {
        Task<IList<ParceiroNegocio>> ObterParceirosPelaEmpresa(long idEmpresa);
        Task<IList<ParceiroNegocio>> ObterTodosParceirosPelaEmpresa(long idEmpresa);
        Task<bool> AlterarInformacoesCreditoParceiroNegocio(ParceiroNegocio parceiro);
        Task<bool> ArmazenarFoto(IUsuario usuario, byte[] foto, int rotacao);
    }
}
