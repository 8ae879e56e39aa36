using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using ServicosTalleVex;
using TorsaFen.Dispositivo;
using TorsaFen.Droid;
using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.Cliente;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.View.Principal;
using Xamarin.Forms;

// O aparelho substituto é um só por processo: um teste de cada vez.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace TorsaFen.Tests
{
    /// <summary>
    /// Liga, para cada teste, um servidor substituto novo numa porta livre e o aplicativo pela
    /// partida da cabeça (MainActivity) numa pasta nova do aparelho.
    /// </summary>
    public static class Ambiente
    {
        public const string CnpjCentral = "11222333000181";
        public const string CnpjRodovia = "11444777000161";

        public static Servidor Servidor { get; private set; }

        public static string Pasta => Aparelho.Pasta;

        /// <summary>
        /// Servidor novo, pasta nova com os CNPJs já configurados (nenhum: tela de configuração) e
        /// a partida do aplicativo como o Android a faz.
        /// </summary>
        public static void Ligar(params string[] cnpjs)
        {
            Servidor?.Dispose();
            var porta = Servidor.ObterPortaLivre();
            Servidor = Servidor.Iniciar($"http://127.0.0.1:{porta}/");
            Environment.SetEnvironmentVariable("TORSAFEN_SERVIDOR", $"http://127.0.0.1:{porta}/ServicosTalleVex/");
            Environment.SetEnvironmentVariable("TORSAFEN_LICENCA", $"http://127.0.0.1:{porta}/");

            Aparelho.Saida = null;
            Aparelho.Iniciar(Path.Combine(Path.GetTempPath(), "torsafen-testes", Guid.NewGuid().ToString("N")));
            if (cnpjs.Length > 0)
            {
                File.WriteAllText(Path.Combine(Pasta, "ConfiguracaoListaCnpjGlobal.txt"), string.Join("|", cnpjs));
            }

            Reiniciar();
        }

        /// <summary>
        /// Uma nova partida do aplicativo na mesma pasta (o processo do Android recomeça: o estado
        /// estático do código compartilhado volta ao início).
        /// </summary>
        public static void Reiniciar()
        {
            foreach (var campo in new[] { "instancia", "cnpjConexaoGlobal", "listaCNPJ" })
            {
                typeof(ArquivosSistema).GetField(campo, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
            FactoryClienteRest.Instancia.Usuario = null;

            Aparelho.Executar(() => new MainActivity().OnCreate());
            Aparelho.AguardarOcioso();
        }

        /// <summary>
        /// Por trás da licença (o substituto a recusa sempre): guarda o usuário como o login o faz
        /// (usuário, empresa e perfil vindos do servidor) e abre a MainPage.
        /// </summary>
        public static IUsuario Entrar(string login, string senha, string cnpj = CnpjCentral)
        {
            IUsuario usuario = null;
            Aparelho.Executar(async () =>
            {
                usuario = (await FactoryClienteRest.Instancia.Login.ObterUsuarioPelosDadosDeAcesso(login, senha)).First();
                var empresas = await FactoryClienteRest.Instancia.Empresa.ObterTodasEmpresasAtivas(cnpj, usuario.Id);
                usuario.Empresa = (Empresa)empresas.First(e => e.CNPJEmpresa == cnpj);
                usuario.Perfil = await FactoryClienteRest.Instancia.Login.ObterPerfilUsuarioLogado(usuario);
                usuario.DataUltimoLogin = DateTime.Today.ToString("yyyy-MM-dd");
                ArquivosSistema.Instancia.GerarUsuarioLogado(usuario);
                App.CarregarNavigationPage(new MainPage());
            }).Wait();
            Aparelho.AguardarOcioso();
            return usuario;
        }

        /// <summary>Abre o menu lateral e toca a opção.</summary>
        public static void PeloMenu(string opcao)
        {
            Aparelho.AbrirMenu();
            Aparelho.AguardarOcioso();
            Tocar(opcao);
        }

        /// <summary>Toca e espera o aplicativo terminar o que o toque começou.</summary>
        public static void Tocar(string texto)
        {
            Aparelho.Tocar(texto);
            Aparelho.AguardarOcioso();
        }

        public static void Digitar(string campo, string texto)
        {
            Aparelho.Digitar(campo, texto);
            Aparelho.AguardarOcioso();
        }

        /// <summary>A página no topo da pilha de navegação (sem popups).</summary>
        public static Page Topo() => Aparelho.Executar(() =>
        {
            var pilha = Application.Current.MainPage.Navigation.NavigationStack;
            return pilha.Last();
        });

        public static string UltimoAlerta => Aparelho.Alertas.LastOrDefault()?.Mensagem;
    }
}
