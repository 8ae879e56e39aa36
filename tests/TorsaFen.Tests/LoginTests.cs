/*
 * Drives the app through the shared test environment (Ambiente) and the device driver (Aparelho).
 * The tests cover CNPJ configuration, the monitoring key, the device token, login, company choice
 * and switching, logout, the permission prompt and the startup error screen. Each test starts the
 * app with Ambiente.Ligar, sometimes with CNPJs already saved, then types and taps by visible
 * label. It asserts on the last alert, the top page, the screen text, the files in Ambiente.Pasta
 * or the fake server's JSON data. Every edit to Ambiente.Servidor.Dados is made while holding a
 * lock on that object.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Com.OneSignal;
using Newtonsoft.Json.Linq;
using SQLite;
using TorsaFen.Dispositivo;
using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.Cliente;
using TorsaFen.Meta.View;
using TorsaFen.Meta.View.Login;
using TorsaFen.Meta.View.Monitoramento;
using TorsaFen.Meta.View.Principal;
using TorsaFen.Meta.View.Financeiro;
using Xunit;

namespace TorsaFen.Tests
{
    /// <summary>
    /// Trabalhos 2 a 10: configuração dos CNPJs, monitoramento, token do aparelho, login, escolha e
    /// troca de empresa, saída, acesso com senha e a tela de erro.
    /// </summary>
    public class LoginTests
    {
        /// <summary>
        /// Start of the license refusal alert. The full expected text is this prefix, then the raw
        /// unformatted CNPJ, then the support sentence.
        /// </summary>
        private const string Licenca = "NÃO FOI ENCONTRADA UMA LICENÇA VÁLIDA DO TALLEVEX PARA O CNPJ ";

        #region Trabalhos

        [Fact]
        public void Trabalho2_ConfiguraOsCnpjs()
        {
            // With no CNPJ passed, the app opens where the CNPJ field and the add button are.
            Ambiente.Ligar();

            // An empty field is reported on its own, before any format check.
            Ambiente.Tocar("adicionar");
            Assert.Equal("O campo CNPJ é obrigatório.", Ambiente.UltimoAlerta);
            // A 14-digit value that the app rejects as invalid, so nothing is sent or saved.
            Adicionar("11222333000182");
            Assert.Equal("O CNPJ informado é inválido!", Ambiente.UltimoAlerta);
            // A value that passes the format check but that the fake server does not know.
            // StartsWith is used because the alert text goes on past this sentence.
            Adicionar("11222333000262");
            Assert.StartsWith("Não foi possível encontrar o CNPJ informado em nosso Servidor.", Ambiente.UltimoAlerta);
            Adicionar(Ambiente.CnpjCentral);
            Assert.Equal("CNPJ vinculado com sucesso!", Ambiente.UltimoAlerta);
            // Adding the same CNPJ again is refused locally.
            Adicionar(Ambiente.CnpjCentral);
            Assert.Equal("O CNPJ já foi informado.", Ambiente.UltimoAlerta);
            // The saved list holds exactly the one CNPJ, so the refused duplicate was not
            // appended.
            Assert.Equal(Ambiente.CnpjCentral, Arquivo("ConfiguracaoListaCnpjGlobal.txt"));

            // Once a CNPJ is saved, a restart opens on login instead of configuration.
            Ambiente.Reiniciar();
            Assert.IsType<LoginPage>(Ambiente.Topo());

            Ambiente.Tocar("CONFIGURAÇÃO");
            // Tapping a listed CNPJ asks to remove it. With no scripted answer the removal goes
            // through, and the item leaves both the screen and the file.
            Ambiente.Tocar("11.222.333/0001-81");
            Assert.Equal("Deseja remover a Empresa selecionada?", Ambiente.UltimoAlerta);
            Assert.DoesNotContain("11.222.333/0001-81", Aparelho.Tela());
            // The file is kept but emptied. Compare PingSemServidorNaoVinculaOCnpj, where the file
            // is never created.
            Assert.Equal("", Arquivo("ConfiguracaoListaCnpjGlobal.txt"));
        }

        [Fact]
        public void Trabalho3_MonitoramentoMostraAMesmaChaveEmCadaPartida()
        {
            Ambiente.Ligar();
            Ambiente.Tocar("monitoring");
            // Match gives an empty Value when no 32 hex-digit key is on screen. The NotEqual check
            // below stops two empty matches from passing as equal keys.
            var chave = Regex.Match(Aparelho.Tela(), "[0-9A-F]{32}").Value;

            Ambiente.Reiniciar();
            Ambiente.Tocar("monitoring");

            Assert.IsType<MonitoramentoPage>(Ambiente.Topo());
            Assert.NotEqual("", chave);
            Assert.Equal(chave, Regex.Match(Aparelho.Tela(), "[0-9A-F]{32}").Value);
        }

        [Fact]
        public void Trabalho4_AtualizarTokenRegistraNoServidorOTokenGuardado()
        {
            Ambiente.Ligar();
            // The token is read from the device repository before the tap, so it can be compared
            // with what reaches the server.
            var token = Aparelho.Executar(() => ArquivosSistema.Instancia.Banco.RepositorioDispositivo.PegarTokenDispositivo());

            Ambiente.Tocar("ATUALIZAR TOKEN");

            Assert.Equal("Dispositivo registrado com sucesso.", Ambiente.UltimoAlerta);
            Assert.IsType<LoginPage>(Ambiente.Topo());
            Assert.NotEqual("", token);
            // The entry must carry this exact token and a non-empty GuidDisp. The wait is capped
            // at ten seconds, so a registration that never arrives fails here.
            Assert.True(AguardarServidor(d => d["dispositivos"].Any(x => (string)x["TokenDisp"] == token && (string)x["GuidDisp"] != "")));
        }

        [Fact]
        public void Trabalho5_Login()
        {
            Ambiente.Ligar(Ambiente.CnpjCentral);

            Ambiente.Tocar("ENTRAR");
            Assert.Equal("Os campos Login e Senha são Obrigatórios.", Ambiente.UltimoAlerta);
            Logar("admin", "errada");
            Assert.Equal("Login ou Senha Inválido.", Ambiente.UltimoAlerta);
            Logar("admin", "1234");
            // admin belongs to two companies, so login stops at company selection and lists both.
            Assert.IsType<SelecaoEmpresaPadraoPage>(Ambiente.Topo());
            Assert.Contains("POSTO CENTRAL LTDA", Aparelho.Tela());
            Assert.Contains("POSTO RODOVIA LTDA", Aparelho.Tela());

            // Goes back to the login page to try another user in the same run.
            Aparelho.Voltar();
            Logar("gerente", "4321");
            // gerente has a single company, so login goes straight to the license check. The
            // refusal keeps the login page and never writes usuarioLogado.txt.
            Assert.Equal(Licenca + Ambiente.CnpjCentral + ". ENTRE EM CONTATO COM O SUPORTE.", Ambiente.UltimoAlerta);
            Assert.IsType<LoginPage>(Ambiente.Topo());
            Assert.False(File.Exists(Path.Combine(Ambiente.Pasta, "usuarioLogado.txt")));
        }

        [Fact]
        public void Trabalho6_EscolherEmpresaValidaALicenca()
        {
            Ambiente.Ligar(Ambiente.CnpjCentral);
            Logar("admin", "1234");

            // Choosing the second company runs the license check for that company's CNPJ. The
            // refusal keeps the selection page open and saves no user.
            Ambiente.Tocar("POSTO RODOVIA LTDA");

            Assert.Equal(Licenca + Ambiente.CnpjRodovia + ". ENTRE EM CONTATO COM O SUPORTE.", Ambiente.UltimoAlerta);
            Assert.IsType<SelecaoEmpresaPadraoPage>(Ambiente.Topo());
            Assert.False(File.Exists(Path.Combine(Ambiente.Pasta, "usuarioLogado.txt")));
        }

        [Fact]
        public void Trabalho7_TrocarEmpresaListaAsEmpresasDoUsuario()
        {
            Ambiente.Ligar(Ambiente.CnpjCentral);
            // Ambiente.Entrar leaves the app logged in, so the side menu can be reached.
            Ambiente.Entrar("admin", "1234");

            Ambiente.PeloMenu("Trocar Empresa");

            Assert.IsType<SelecaoEmpresaPadraoPage>(Ambiente.Topo());
            // Each entry is shown as company name, a bar, then the formatted CNPJ.
            Assert.Contains("POSTO CENTRAL LTDA | 11.222.333/0001-81", Aparelho.Tela());
            Assert.Contains("POSTO RODOVIA LTDA | 11.444.777/0001-61", Aparelho.Tela());
        }

        [Fact]
        public void Trabalho8_SairLimpaOUsuarioEAbreOLogin()
        {
            Ambiente.Ligar(Ambiente.CnpjCentral);
            Ambiente.Entrar("admin", "1234");

            Ambiente.PeloMenu("Sair");

            Assert.IsType<LoginPage>(Ambiente.Topo());
            // Logout writes the JSON literal null into the user file instead of deleting it. The
            // restart below then still opens on login.
            Assert.Equal("null", Arquivo("usuarioLogado.txt"));
            Ambiente.Reiniciar();
            Assert.IsType<LoginPage>(Ambiente.Topo());
        }

        [Fact]
        public void Trabalho9_AcaoComSenhaPedeUmUsuarioComPermissao()
        {
            Ambiente.Ligar(Ambiente.CnpjCentral);
            Ambiente.Entrar("admin", "1234");

            Ambiente.PeloMenu("Liberação de Crédito");
            // The protected menu item first shows the access profile prompt over the current page.
            Assert.Contains("PERFIL DE ACESSO", Aparelho.Tela());

            Ambiente.Tocar("CONFIRMAR");
            Assert.Equal("Os campo Login e Senha são obrigatórios!", Ambiente.UltimoAlerta);

            var semPermissao = "O usuário informado não tem permissão para acessar esta funcionalidade!";
            // admin lacks this action in its profile, so a correct password is still refused.
            Confirmar("admin", "1234");
            Assert.Equal(semPermissao, Ambiente.UltimoAlerta);

            // Takes gerente's profile entry for action 2 and removes it. The same object is added
            // back later to restore the permission.
            var acao = (JObject)Usuario("gerente")["Perfil"].First(a => (int)a["Acao"] == 2);
            lock (Ambiente.Servidor.Dados) acao.Remove();
            // Only alerts raised after this count are checked. Single also proves that this
            // attempt raised exactly one alert.
            var alertas = Aparelho.Alertas.Count;
            Confirmar("gerente", "4321");
            Assert.Equal(semPermissao, Aparelho.Alertas.Skip(alertas).Single().Mensagem);

            // With the action restored, confirmation closes the prompt and opens the credit
            // release filter page.
            lock (Ambiente.Servidor.Dados) ((JArray)Usuario("gerente")["Perfil"]).Add(acao);
            Confirmar("gerente", "4321");
            Assert.IsType<LiberacaoCreditoFiltroPage>(Ambiente.Topo());
            Assert.DoesNotContain("PERFIL DE ACESSO", Aparelho.Tela());
        }

        [Fact]
        public void Trabalho10_ErroNaPartidaMostraAMensagemEOkAbreOLogin()
        {
            Ambiente.Ligar(Ambiente.CnpjCentral);
            // Writes a stored user whose DataUltimoLogin is not a date. Startup with this user
            // shows the error page.
            File.WriteAllText(Path.Combine(Ambiente.Pasta, "usuarioLogado.txt"),
                "{\"Id\":1,\"Login\":\"admin\",\"Empresa\":{\"IdEmpresa\":1,\"CNPJEmpresa\":\"11222333000181\"},\"DataUltimoLogin\":\"ontem\"}");

            Ambiente.Reiniciar();
            Assert.IsType<MensagemErroPage>(Ambiente.Topo());
            Assert.Contains("OCORREU UM ERRO AO CARREGAR AS INFORMAÇÕES DO USUÁRIO", Aparelho.Tela());

            // OK on the error page leads to login.
            Ambiente.Tocar("OK");
            Assert.IsType<LoginPage>(Ambiente.Topo());
        }

        #endregion

        #region Regras e caminhos de erro

        [Fact]
        public void LoginSemCnpjConfiguradoAvisaAntesDosCamposEAbreAConfiguracao()
        {
            Ambiente.Ligar(Ambiente.CnpjCentral);
            Ambiente.Tocar("CONFIGURAÇÃO");
            // Removes the only saved CNPJ, then goes back to login. AguardarOcioso lets that
            // navigation finish before the next tap.
            Ambiente.Tocar("11.222.333/0001-81");
            Aparelho.Voltar();
            Aparelho.AguardarOcioso();

            // The missing CNPJ is reported even though login and password are empty, and the app
            // moves to the configuration page.
            Ambiente.Tocar("ENTRAR");

            Assert.Equal("Informe ao menos um CNPJ para continuar a operação.", Ambiente.UltimoAlerta);
            Assert.IsType<ConfiguracaoPage>(Ambiente.Topo());
        }

        [Fact]
        public void LoginSemServidorDaOErroDeConexaoEGuardaOLoginDigitado()
        {
            Ambiente.Ligar(Ambiente.CnpjCentral);
            // Disposing the fake server makes the login request fail to connect.
            Ambiente.Servidor.Dispose();

            Logar("admin", "1234");
            Assert.StartsWith("Não conseguimos uma conexão com o servidor!", Ambiente.UltimoAlerta);
            Assert.IsType<LoginPage>(Ambiente.Topo());

            // The login typed before the failed request is kept across the restart and shown on
            // the login page.
            Ambiente.Reiniciar();
            Assert.Contains("Login: admin", Aparelho.Tela());
        }

        [Fact]
        public void LoginComRespostaQueNaoSeLeMostraOErroENaoAFaltaDeConexao()
        {
            Ambiente.Ligar(Ambiente.CnpjCentral);
            // A non-numeric Rotacao makes the server's user data unreadable. The alert must be the
            // processing error, not the connection error.
            lock (Ambiente.Servidor.Dados) Usuario("gerente")["Rotacao"] = "noventa";

            Logar("gerente", "4321");

            Assert.StartsWith("Ocorreu um erro ao processar o retorno da solicitação.", Ambiente.UltimoAlerta);
            Assert.IsType<LoginPage>(Ambiente.Topo());
        }

        [Fact]
        public void LoginComDoisCnpjsJuntaSoOsUsuariosEncontrados()
        {
            // O gerente só existe no primeiro: o segundo CNPJ responde "null" e fica de fora, e
            // com uma empresa só o login segue para a licença.
            Ambiente.Ligar(Ambiente.CnpjCentral, Ambiente.CnpjRodovia);

            // The server answers null for gerente on the second CNPJ. Only one company is left, so
            // login goes on to the license check.
            Logar("gerente", "4321");

            Assert.Equal(Licenca + Ambiente.CnpjCentral + ". ENTRE EM CONTATO COM O SUPORTE.", Ambiente.UltimoAlerta);
            Assert.IsType<LoginPage>(Ambiente.Topo());
        }

        [Fact]
        public void PingSemServidorNaoVinculaOCnpj()
        {
            Ambiente.Ligar();
            Ambiente.Servidor.Dispose();

            Adicionar(Ambiente.CnpjCentral);

            Assert.StartsWith("Não foi possível encontrar o CNPJ informado em nosso Servidor.", Ambiente.UltimoAlerta);
            // With no server answer the CNPJ list file is not created at all.
            Assert.False(File.Exists(Path.Combine(Ambiente.Pasta, "ConfiguracaoListaCnpjGlobal.txt")));
        }

        [Fact]
        public void AtualizarTokenComUsuarioGuardadoAbreAMainPage()
        {
            Ambiente.Ligar(Ambiente.CnpjCentral);
            Ambiente.Entrar("admin", "1234");
            // Keeps the stored user but removes the CNPJ list, so the restart lands on
            // configuration.
            File.Delete(Path.Combine(Ambiente.Pasta, "ConfiguracaoListaCnpjGlobal.txt"));
            Ambiente.Reiniciar();
            Assert.IsType<ConfiguracaoPage>(Ambiente.Topo());

            // Because a user is still stored, updating the token goes to MainPage instead of
            // login.
            Ambiente.Tocar("ATUALIZAR TOKEN");

            Assert.IsType<MainPage>(Ambiente.Topo());
        }

        [Fact]
        public void TokenNovoDoPushSubstituiOTokenGuardado()
        {
            Ambiente.Ligar();
            // The identification string is read before the stored token is overwritten.
            var identificacao = Aparelho.Executar(() => ArquivosSistema.Instancia.Banco.RepositorioDispositivo.PegarTokenIdentificacaoDispositivo());
            // Writes a different token straight into the app's SQLite file, so the restart has a
            // value to replace.
            using (var conexao = new SQLiteConnection(Path.Combine(Ambiente.Pasta, "DB_TalleVex.db3")))
                conexao.Execute("UPDATE IdentificacaoDispositivo SET Token = ?", "antigo");

            // Na próxima partida o serviço de push entrega outro token.
            Ambiente.Reiniciar();

            // A mesma identificação, com o token do push.
            Assert.Equal(identificacao, Aparelho.Executar(() => ArquivosSistema.Instancia.Banco.RepositorioDispositivo.PegarTokenIdentificacaoDispositivo()));
            // The identification read earlier already ends with the current push token. After the
            // restart the push token wins over the overwritten value.
            Assert.EndsWith("Token: " + OneSignal.Current.PushToken, identificacao);
        }

        [Fact]
        public void PerfilSemRespostaNoPrazoNaoLiberaTodasAsAcoes()
        {
            Ambiente.Ligar(Ambiente.CnpjCentral);
            var usuario = Ambiente.Entrar("admin", "1234");

            // Um servidor que aceita a conexão e não responde: o pedido do perfil esgota o tempo.
            var mudo = new TcpListener(IPAddress.Loopback, 0);
            mudo.Start();
            try
            {
                // Points the REST client at the silent listener through TORSAFEN_SERVIDOR, reusing
                // the user from the real login above.
                Environment.SetEnvironmentVariable("TORSAFEN_SERVIDOR", $"http://127.0.0.1:{((IPEndPoint)mudo.LocalEndpoint).Port}/ServicosTalleVex/");
                // The profile request must end in cancellation when the time runs out, not return
                // a profile that allows every action.
                Assert.ThrowsAny<OperationCanceledException>(() => FactoryClienteRest.Instancia.Login.ObterPerfilUsuarioLogado(usuario).GetAwaiter().GetResult());
            }
            finally
            {
                // Stops the listener even when the assertion fails.
                mudo.Stop();
            }
        }

        [Fact]
        public void ErroNaTrocaDeEmpresaMostraAMensagemEOkVolta()
        {
            Ambiente.Ligar(Ambiente.CnpjCentral);
            Ambiente.Entrar("admin", "1234");
            // The server goes away after login, so loading the user's companies for the switch
            // fails.
            Ambiente.Servidor.Dispose();

            Ambiente.PeloMenu("Trocar Empresa");
            Assert.IsType<MensagemErroPage>(Ambiente.Topo());

            // OK on the error page returns to MainPage, not to login.
            Ambiente.Tocar("OK");
            Assert.IsType<MainPage>(Ambiente.Topo());
        }

        [Fact]
        public void SenhaPerfilAcessoSemServidorAvisaETocarForaFecha()
        {
            Ambiente.Ligar(Ambiente.CnpjCentral);
            Ambiente.Entrar("admin", "1234");
            Ambiente.PeloMenu("Liberação de Crédito");
            // The server is disposed after the prompt is open, so only the credential check fails.
            Ambiente.Servidor.Dispose();

            Confirmar("gerente", "4321");
            // The failure keeps the prompt on screen so the user can try again.
            Assert.StartsWith("Desculpe, ocorreu um erro ao buscar as informações do usuário.", Ambiente.UltimoAlerta);
            Assert.Contains("PERFIL DE ACESSO", Aparelho.Tela());

            // Tapping outside the prompt closes it and leaves MainPage on top.
            Aparelho.TocarFora();
            Aparelho.AguardarOcioso();
            Assert.DoesNotContain("PERFIL DE ACESSO", Aparelho.Tela());
            Assert.IsType<MainPage>(Ambiente.Topo());
        }

        #endregion

        #region Auxiliares

        /// <summary>
        /// The field labelled "1" is the CNPJ entry on the configuration page.
        /// </summary>
        private static void Adicionar(string cnpj)
        {
            Ambiente.Digitar("1", cnpj);
            Ambiente.Tocar("adicionar");
        }

        /// <summary>
        /// Fills the login page fields and submits them. Confirmar below uses the same field labels
        /// in the access profile prompt.
        /// </summary>
        private static void Logar(string login, string senha)
        {
            Ambiente.Digitar("Login", login);
            Ambiente.Digitar("Senha", senha);
            Ambiente.Tocar("ENTRAR");
        }

        private static void Confirmar(string login, string senha)
        {
            Ambiente.Digitar("Login", login);
            Ambiente.Digitar("Senha", senha);
            Ambiente.Tocar("CONFIRMAR");
        }

        /// <summary>
        /// File.ReadAllText throws when the file is missing, so the callers also check that the
        /// file exists.
        /// </summary>
        private static string Arquivo(string nome) => File.ReadAllText(Path.Combine(Ambiente.Pasta, nome));

        /// <summary>
        /// Returns the live JObject inside the server data, so changes to it change what the server
        /// answers. First throws if the login is absent.
        /// </summary>
        private static JObject Usuario(string login)
        {
            lock (Ambiente.Servidor.Dados)
                return (JObject)Ambiente.Servidor.Dados["usuarios"].First(u => (string)u["Login"] == login);
        }

        /// <summary>O registro no servidor chega pelo temporizador do aparelho: espera por ele.</summary>
        private static bool AguardarServidor(Func<JObject, bool> condicao)
        {
            // Checks the condition under the lock every 100 ms for up to 10 s. It returns false on
            // timeout so that Assert.True fails.
            var relogio = Stopwatch.StartNew();
            while (relogio.ElapsedMilliseconds < 10000)
            {
                lock (Ambiente.Servidor.Dados)
                    if (condicao(Ambiente.Servidor.Dados))
                        return true;
                Thread.Sleep(100);
            }
            return false;
        }

        #endregion
    }
}
