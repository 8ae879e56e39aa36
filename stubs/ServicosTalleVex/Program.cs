// Stand-in for the station's ERP server (ServicosTalleVex) and for the licence server: starts the
// Servidor on the address given by --urls (default http://127.0.0.1:8012) and runs until killed.
namespace ServicosTalleVex
{
    internal static class Program
    {
        /// <summary>
        /// Argumentos: --urls http://127.0.0.1:PORTA e, opcional, --dados caminho/do/arquivo.json.
        /// </summary>
        private static void Main(string[] args)
        {
            string endereco = "http://127.0.0.1:8012/", arquivoDados = null;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--urls") endereco = args[i + 1].Split(';')[0];
                if (args[i] == "--dados") arquivoDados = args[i + 1];
            }

            using var servidor = Servidor.Iniciar(endereco, arquivoDados);
            servidor.Log = Console.Out;
            Console.WriteLine("ServicosTalleVex ouvindo em " + servidor.Prefixo + " (ERP em " + servidor.Prefixo + "ServicosTalleVex/, licenças em " + servidor.Prefixo + "protecao/). Ctrl+C encerra.");

            var fim = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; fim.Set(); };
            fim.Wait();
        }
    }
}
