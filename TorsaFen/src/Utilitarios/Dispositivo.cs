/*
 * Registers the device with the server using the token from the device repository. If reading the
 * token or registering throws, it writes the exception message to the platform log and returns
 * false; otherwise it returns true.
 */
using System;

namespace TorsaFen.Meta.Utilitarios
{
    public static class Dispositivo
    {
        public static bool CriarNovoRegistro()
        {
            try
            {
                string token = Arquivo.ArquivosSistema.Instancia.Banco.RepositorioDispositivo.PegarTokenDispositivo();
                Arquivo.ArquivosSistema.Instancia.Banco.RepositorioDispositivo.RegistrarDispositivoServidor(token);
            }
            catch (Exception e)
            {
                App.InformacoesPlataforma.Arquivo.GravarLog(e.Message);
                return false;
            }
            return true;
        }
    }
}
