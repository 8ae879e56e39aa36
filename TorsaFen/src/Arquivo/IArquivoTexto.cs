/*
 * Contract for plain text storage by file name, plus a separate log text that can be written and
 * read.
 */
namespace TorsaFen.Meta.Arquivo
{
    public interface IArquivoTexto
    {
        void GravarLog(string conteudo);

        string LerLog();

        void Gravar(string nomeArquivo, string conteudo);

        string Ler(string nomeArquivo);
    }
}
