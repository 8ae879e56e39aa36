/*
 * Returns the platform log text after "Log: ", followed on a new line by the device identification
 * token.
 */
namespace TorsaFen.Meta.Utilitarios
{
    public static class ArquivoInformacoes
    {
        public static string TextoLog()
        {
            string texto = App.InformacoesPlataforma.Arquivo.LerLog();

            string token = Arquivo.ArquivosSistema.Instancia.Banco.RepositorioDispositivo.PegarTokenIdentificacaoDispositivo();

            return "Log: " + texto + "\n" + token;
        }
    }
}
