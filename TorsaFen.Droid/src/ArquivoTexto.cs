using System;
using System.IO;
using TorsaFen.Meta.Arquivo;

namespace TorsaFen.Droid
{
    /// <summary>
    /// Text files in the app's own folder, by name. Ler gives an empty text for a file that does
    /// not exist yet; the log is one file that only grows.
    /// </summary>
    public class ArquivoTexto : IArquivoTexto
    {
        private const string NomeArquivoLog = "log.txt";

        private static readonly object travaLog = new object();

        private readonly string pasta;

        public ArquivoTexto(string pasta)
        {
            this.pasta = pasta;
        }

        public void Gravar(string nomeArquivo, string conteudo)
        {
            File.WriteAllText(Path.Combine(pasta, nomeArquivo), conteudo ?? string.Empty);
        }

        public string Ler(string nomeArquivo)
        {
            var caminho = Path.Combine(pasta, nomeArquivo);

            return File.Exists(caminho) ? File.ReadAllText(caminho) : string.Empty;
        }

        public void GravarLog(string conteudo)
        {
            lock (travaLog)
            {
                File.AppendAllText(Path.Combine(pasta, NomeArquivoLog), conteudo + Environment.NewLine);
            }
        }

        public string LerLog()
        {
            lock (travaLog)
            {
                return Ler(NomeArquivoLog);
            }
        }
    }
}
