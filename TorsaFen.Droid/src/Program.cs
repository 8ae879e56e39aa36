using System;
using TorsaFen.Dispositivo;

namespace TorsaFen.Droid
{
    /// <summary>
    /// Turns the phone on with the app's folder (first argument), starts the main activity, prints
    /// the screen, then plays the user's commands from the standard input until it ends.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Aparelho.Iniciar(args.Length > 0 ? args[0] : "dados-app");
            Aparelho.Executar(() => new MainActivity().OnCreate());
            Aparelho.AguardarOcioso();
            Aparelho.ImprimirSeMudou();
            Aparelho.ExecutarComandos(Console.In);

            return 0;
        }
    }
}
