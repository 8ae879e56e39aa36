/*
 * Declares the asynchronous registration of a device token, which reports success as a bool.
 */
using TorsaFen.Meta.Modelo;
using System.Threading.Tasks;

namespace TorsaFen.Meta.Cliente.Interface.Relatorios
{
    public interface IClienteDispositivo
    {
        Task<bool> RegistrarTokenServidor(string guidDisp, string tokenDisp);
    }
}
