/*
 * Records a device token locally or with the server, and reads back two separately stored tokens.
 */
namespace TorsaFen.Meta.Repositorio
{
    public interface IRepositorioDispositivo
    {
        void RegistrarDispositivoLocal(string token);
        void RegistrarDispositivoServidor(string token);
        string PegarTokenDispositivo();
        string PegarTokenIdentificacaoDispositivo();
    }
}
