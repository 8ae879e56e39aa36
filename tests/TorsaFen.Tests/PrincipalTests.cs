/*
 * Home screen tests for the logged-in user. Each test starts with Ambiente.Ligar and usually
 * Ambiente.Entrar, and may edit the JSON tables in Ambiente.Servidor.Dados under a lock. It then
 * drives the UI with Ambiente.Tocar, Aparelho.Datar and the menu, and checks the text from
 * Aparelho.Tela, the HomeViewModel, alerts, popups or the server rows. Background work is
 * synchronized in three ways: by Wait on a BackgroundService job, by Aparelho.AguardarOcioso, or
 * by polling the server with Esperar.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using Rg.Plugins.Popup.Services;
using SkiaSharp;
using TorsaFen.Dispositivo;
using TorsaFen.Meta.Util;
using TorsaFen.Meta.View;
using TorsaFen.Meta.View.Financeiro;
using TorsaFen.Meta.View.Login;
using TorsaFen.Meta.View.Perfil;
using TorsaFen.Meta.View.Posto;
using TorsaFen.Meta.View.Principal;
using TorsaFen.Meta.View.Token;
using TorsaFen.Meta.ViewModel.Principal;
using Xamarin.Forms;
using Xunit;

namespace TorsaFen.Tests
{
    /// <summary>Trabalhos 11 a 18: o painel, a foto, as mensagens, o menu lateral, o portal e o Sobre.</summary>
    public class PrincipalTests
    {
        /// <summary>
        /// The exact alert text that a profile without an action receives. Trabalho16 counts how
        /// many alerts match it.
        /// </summary>
        private const string SemPermissao = "Desculpe, você não tem permissão para acessar esta funcionalidade!";

        [Fact]
        public void Trabalho11_PainelDeHojeEDaSemana()
        {
            Ambiente.Ligar(Ambiente.CnpjCentral);
            Ambiente.Entrar("admin", "1234");

            var hoje = Aparelho.Tela();
            // These values belong to today's period, which is the default after login. The SEMANA
            // tap below must replace them.
            Assert.Contains("R$ 1.063,30", hoje);                       // faturamento
            Assert.Contains("14,35 %", hoje);                           // margem
            Assert.Contains("GASOLINA COMUM | 12.700,000", hoje);       // estoque
            Assert.Contains("DINHEIRO | R$ 520,00", hoje);              // finalizadoras, sem participação
            Assert.Contains("R$ 1.594,00", hoje);                       //   e o total
            Assert.Contains("RECEITA | R$ 1.700,00", hoje);             // despesas e receitas
            // The shares come from the two totals: 779 / (779 + 12.875) = 779 / 13.654 ≈ 5,71%,
            // and 12.875 / 13.654 ≈ 94,29%.
            Assert.Contains("A RECEBER | 5,71% | R$779,00", hoje);      // contas e suas participações
            Assert.Contains("A PAGAR | 94,29% | R$12.875,00", hoje);
            Assert.Contains("4º... | DEMAIS PRODUTOS | R$ 9,00", hoje); // produtos
            Assert.Contains("DIESEL S10 | 100,000 LTs | R$ 629,00", hoje);
            Assert.Contains("170,000LTs", hoje);
            Assert.Contains("R$ 177,22", hoje);                         // ticket médio

            Ambiente.Tocar("SEMANA");

            var semana = Aparelho.Tela();
            Assert.Contains("R$ 3.327,70", semana);
            Assert.Contains("R$ 2.494,45", semana);
            Assert.Contains("530,000LTs", semana);
            Assert.Contains("A PAGAR | 97,81% | R$57.275,00", semana);
            Assert.DoesNotContain("R$ 1.063,30", semana);
            // The selected period button is colored #008BD7, and the one that is no longer
            // selected returns to Gray.
            Assert.Equal("#008BD7", Home().CorBotaoSemana);
            Assert.Equal("Gray", Home().CorBotaoHoje);
        }

        [Fact]
        public void Trabalho12_PeriodoEscolhidoRecarregaOsCartoes()
        {
            Ambiente.Ligar(Ambiente.CnpjCentral);
            Ambiente.Entrar("admin", "1234");

            Ambiente.Tocar("PERÍODO");
            var dia = DateTime.Today.AddDays(-4);
            // The first and second date pickers both get the same day, four days back, which gives
            // a one-day period.
            Aparelho.Datar(1, dia);
            Aparelho.Datar(2, dia);
            Ambiente.Tocar("FILTRAR");

            var tela = Aparelho.Tela();
            // FILTRAR must also close the period popup, so the popup stack has to be empty.
            Assert.Empty(Aparelho.Executar(() => PopupNavigation.Instance.PopupStack.ToList()));
            Assert.Contains("R$ 1.001,95", tela);
            Assert.Contains("R$ 900,45", tela);
            Assert.Contains("DIESEL S10 | 80,000 LTs | R$ 503,20", tela);
            Assert.DoesNotContain("R$ 1.063,30", tela);
            Assert.Equal("#008BD7", Home().CorBotaoPeriodo);
        }

        [Fact]
        public void Trabalho13_FotoEscolhidaGiradaGuardadaERemovida()
        {
            Ambiente.Ligar(Ambiente.CnpjCentral);
            Ambiente.Entrar("admin", "1234");
            // The gallery returns a 600x600 PNG. The server is then expected to hold a 300x300
            // image.
            Aparelho.ImagemGaleria = CriarImagem(600, 600);

            Ambiente.Tocar("sem_foto.jpg");
            Ambiente.Tocar("SELECIONAR");
            Ambiente.Tocar("GIRAR");
            Ambiente.Tocar("SALVAR");

            // The upload finishes asynchronously, so the test polls the server row until Foto
            // becomes a string.
            Esperar(() => UsuarioServidor(1)["Foto"].Type == JTokenType.String);
            using (var foto = SKBitmap.Decode(Convert.FromBase64String((string)UsuarioServidor(1)["Foto"])))
            {
                Assert.Equal(300, foto.Width);
                Assert.Equal(300, foto.Height);
            }
            // One GIRAR tap is expected to store a rotation of 90 on the server.
            Assert.Equal(90, (int)UsuarioServidor(1)["Rotacao"]);
            Assert.Contains("[Botão] StreamImageSource", Aparelho.Tela());

            // Nova partida (a licença a leva ao login) e nova entrada: a foto vem do servidor.
            Ambiente.Reiniciar();
            Ambiente.Entrar("admin", "1234");
            // After a restart and a new login, the photo and its rotation must come back from the
            // server, not from local state.
            Assert.IsType<StreamImageSource>(Home().Foto);
            Assert.Equal(90, Home().Rotacao);

            Ambiente.Tocar("StreamImageSource");
            Ambiente.Tocar("REMOVER");

            // Removal asks for confirmation first. The server Foto then has to become JSON null.
            Assert.Equal("Deseja remover a imagem?", Ambiente.UltimoAlerta);
            Esperar(() => UsuarioServidor(1)["Foto"].Type == JTokenType.Null);
            Assert.Contains("[Botão] sem_foto.jpg", Aparelho.Tela());
        }

        [Fact]
        public void Trabalho14_MensagensDoSinoExcluidasNoServidor()
        {
            Ambiente.Ligar(Ambiente.CnpjCentral);
            Ambiente.Entrar("admin", "1234");
            // Waiting on the job runs one polling cycle to completion before the bell is tapped.
            new BackgroundService(60).StartJob().Wait();

            Ambiente.Tocar("notificacao_pendente.png");
            Assert.Contains("EXISTEM 3 LANÇAMENTOS AGUARDANDO APROVAÇÃO.", Aparelho.Tela());

            Ambiente.Tocar("cancelar.png");
            Assert.Equal("Mensagem excluída com sucesso!", Ambiente.UltimoAlerta);
            Assert.DoesNotContain("EXISTEM 3 LANÇAMENTOS", Aparelho.Tela());
            // The deleted message must disappear from the server table as well as from the screen.
            Assert.DoesNotContain(Mensagens(), m => (int)m["Id"] == 1);

            // A última excluída volta ao início, com o sino sem pendências.
            Ambiente.Tocar("cancelar.png");
            Assert.IsType<MainPage>(Ambiente.Topo());
            Ambiente.Tocar("notificacao.png");
            Assert.Equal("Não existem mensagens pendentes visualização!", Ambiente.UltimoAlerta);
        }

        [Fact]
        public void Trabalho15_MensagemNovaChegaAoSinoNoProximoCiclo()
        {
            Ambiente.Ligar(Ambiente.CnpjCentral);
            // The lock guards Dados against the code that serves requests. User 2's messages are
            // removed so the first cycle shows a bell with nothing pending.
            lock (Ambiente.Servidor.Dados)
                Mensagens().Where(m => (int)m["IdUsuario"] == 2).ToList().ForEach(m => m.Remove());
            Ambiente.Entrar("gerente", "4321");
            new BackgroundService(60).StartJob().Wait();
            Assert.Contains("[Botão] notificacao.png", Aparelho.Tela());

            lock (Ambiente.Servidor.Dados)
                Mensagens().Add(JObject.Parse("{'Id':9,'IdEmpresa':1,'IdUsuario':2,'Mensagem':'NOVA MENSAGEM','TipoMensagem':0}"));
            new BackgroundService(60).StartJob().Wait();
            // The screen update from the cycle is queued, so the test waits for idle before
            // reading the screen.
            Aparelho.AguardarOcioso();

            Assert.Contains("[Botão] notificacao_pendente.png", Aparelho.Tela());
            Ambiente.Tocar("notificacao_pendente.png");
            Assert.Contains("NOVA MENSAGEM", Aparelho.Tela());
        }

        [Fact]
        public void Trabalho16_MenuAbreCadaTelaEPerfilSemAcaoRecebeOAviso()
        {
            Ambiente.Ligar(Ambiente.CnpjCentral);
            Ambiente.Entrar("admin", "1234");

            Assert.IsType<AprovacaoLancamentoFiltroPage>(PeloMenu("Aprovação de Lançamentos"));
            Assert.IsType<NotificacoesPage>(PeloMenu("Notificações"));
            Assert.IsType<RelatoriosPage>(PeloMenu("Relatórios"));
            Assert.IsType<ListaTokenPage>(PeloMenu("Token"));
            Assert.IsType<AlterarPrecosCombustiveisPage>(PeloMenu("Troca Preço"));
            Assert.IsType<SelecaoEmpresaPadraoPage>(PeloMenu("Trocar Empresa"));
            // Ação com senha no perfil: pede a senha antes da tela.
            PeloMenu("Liberação de Crédito");
            // The profile action that needs a password opens a SenhaPerfilAcessoPage popup on top
            // of the stack. Voltar closes it before the user is switched.
            Assert.IsType<SenhaPerfilAcessoPage>(Aparelho.Executar(() => PopupNavigation.Instance.PopupStack.Last()));
            Aparelho.Voltar();
            Aparelho.AguardarOcioso();

            Ambiente.Entrar("gerente", "4321");
            // For the gerente profile, the page stays on MainPage and each denied option raises
            // its own SemPermissao alert. The count of 2 below checks this.
            Assert.IsType<MainPage>(PeloMenu("Troca Preço"));
            Assert.Equal(SemPermissao, Ambiente.UltimoAlerta);
            Assert.IsType<MainPage>(PeloMenu("Token"));
            Assert.Equal(2, Aparelho.Alertas.Count(a => a.Mensagem == SemPermissao));

            // Sair leads to LoginPage, which PeloMenu returns without going back.
            Assert.IsType<LoginPage>(PeloMenu("Sair"));
        }

        [Fact]
        public void Trabalho17_PortalAbreNoNavegador()
        {
            Ambiente.Ligar(Ambiente.CnpjCentral);
            Ambiente.Entrar("admin", "1234");

            PeloMenu("Portal");

            // Exactly one address must be opened, and it must be the portal address.
            Assert.Equal(new[] { "http://portal-clientes.example/" }, Aparelho.Enderecos);
        }

        [Fact]
        public void Trabalho18_SobreEnviaOLogPorEmail()
        {
            Ambiente.Ligar(Ambiente.CnpjCentral);
            Ambiente.Entrar("admin", "1234");
            // A known line is appended to log.txt so the e-mail body can be checked to start with
            // the log content.
            File.AppendAllText(Path.Combine(Ambiente.Pasta, "log.txt"), "FALHA REGISTRADA" + Environment.NewLine);

            Aparelho.AbrirMenu();
            Ambiente.Tocar("SOBRE");
            Ambiente.Digitar("1", "suporte@posto.example");
            Ambiente.Tocar("ENVIAR");

            // Assert.Single fails if the send produced no e-mail or more than one.
            var email = Assert.Single(Aparelho.Emails);
            Assert.Equal("suporte@posto.example", email.Para);
            Assert.Equal("Informações TalleVex", email.Assunto);
            Assert.StartsWith("Log: FALHA REGISTRADA", email.Corpo);
            Assert.Contains("*TOKEN*", email.Corpo);
        }

        [Fact]
        public void EmpresaSemRegistrosMostraOTextoVazioDeCadaCartao()
        {
            // Two companies are registered. Every row of company 2 is then deleted from every
            // table except empresas, so that company has no data.
            Ambiente.Ligar(Ambiente.CnpjCentral, Ambiente.CnpjRodovia);
            lock (Ambiente.Servidor.Dados)
            {
                // The (int?) cast yields null for rows without IdEmpresa, so those rows are kept.
                // Only JObject rows are looked at.
                foreach (var tabela in Ambiente.Servidor.Dados.Properties().Where(p => p.Name != "empresas").Select(p => p.Value).OfType<JArray>())
                    tabela.Where(r => r is JObject o && (int?)o["IdEmpresa"] == 2).ToList().ForEach(r => r.Remove());
            }

            Ambiente.Entrar("admin", "1234", Ambiente.CnpjRodovia);

            var tela = Aparelho.Tela();
            Assert.Contains("Ops, não existem tanques", tela);
            Assert.Contains("Ops, não existem vendas", tela);
            // Four separate lines must show the empty-launch text, one per card that uses it.
            Assert.Equal(4, tela.Split('\n').Count(l => l.Contains("Ops, não existem lançamentos")));
            Assert.Contains("R$ 0,00", tela);
            Assert.DoesNotContain("TOTAL PRODUTOS", tela);
            Assert.DoesNotContain("TOTAL COMBUSTÍVEIS", tela);
        }

        [Fact]
        public void UmaDescricaoEmBrancoEsvaziaOCartaoDeContas()
        {
            Ambiente.Ligar(Ambiente.CnpjCentral);
            lock (Ambiente.Servidor.Dados)
                ((JArray)Ambiente.Servidor.Dados["titulos"]).First(t => (int)t["IdEmpresa"] == 1 && ((DateTime)t["DataVencimento"]).Date == DateTime.Today)["Descricao"] = " ";

            Ambiente.Entrar("admin", "1234");

            var tela = Aparelho.Tela();
            // With a blank description, the accounts card shows its empty text with 0,00% and
            // R$0,00 instead of A RECEBER, while the revenue card is unchanged.
            Assert.Contains("Ops, não existem lançamentos | 0,00% | R$0,00", tela);
            Assert.DoesNotContain("A RECEBER |", tela);
            Assert.Contains("RECEITA | R$ 1.700,00", tela);
        }

        [Fact]
        public void PerfilSemDashboardNaoMostraOPainel()
        {
            Ambiente.Ligar(Ambiente.CnpjCentral);
            lock (Ambiente.Servidor.Dados)
                UsuarioServidor(2)["Perfil"].First(a => (int)a["Acao"] == 18).Remove();

            Ambiente.Entrar("gerente", "4321");

            var tela = Aparelho.Tela();
            Assert.Contains("Seu perfil não tem acesso ao dashboard.", tela);
            Assert.DoesNotContain("HOJE", tela);
            Assert.DoesNotContain("FATURAMENTO", tela);
        }

        [Fact]
        public void SalvarSemImagemNovaNaoEnviaNada()
        {
            Ambiente.Ligar(Ambiente.CnpjCentral);
            Ambiente.Entrar("admin", "1234");

            Ambiente.Tocar("sem_foto.jpg");
            // No gallery image is set in this test, so the selection returns nothing.
            Ambiente.Tocar("SELECIONAR");   // galeria cancelada
            Ambiente.Tocar("GIRAR");
            Ambiente.Tocar("SALVAR");
            // A fixed half-second pause gives any upload the time to reach the server before the
            // test checks that nothing changed.
            Thread.Sleep(500);

            Assert.Equal(JTokenType.Null, UsuarioServidor(1)["Foto"].Type);
            Assert.Equal(0, (int)UsuarioServidor(1)["Rotacao"]);
            // GIRAR without a new image must not change the rotation, on the server or in the view
            // model.
            Assert.Equal(0, Home().Rotacao);
            Assert.Empty(Aparelho.Executar(() => PopupNavigation.Instance.PopupStack.ToList()));
        }

        [Fact]
        public void FotoQueNaoSeLeAvisaNaSelecao()
        {
            Ambiente.Ligar(Ambiente.CnpjCentral);
            Ambiente.Entrar("admin", "1234");
            Aparelho.ImagemGaleria = Path.Combine(Ambiente.Pasta, "danificada.jpg");
            // A text file with a .jpg name cannot be decoded as an image.
            File.WriteAllText(Aparelho.ImagemGaleria, "foto danificada");

            Ambiente.Tocar("sem_foto.jpg");
            Ambiente.Tocar("SELECIONAR");

            Assert.StartsWith("Desculpe, ocorreu um erro ao selecionar a foto.", Ambiente.UltimoAlerta);
            // The failure must reach the user as an alert and must leave no entry in
            // Aparelho.Erros.
            Assert.Empty(Aparelho.Erros);
        }

        [Fact]
        public void CicloForaDoInicioNaoAtualizaOSino()
        {
            Ambiente.Ligar(Ambiente.CnpjCentral);
            Ambiente.Entrar("admin", "1234");
            Aparelho.AbrirMenu();
            Ambiente.Tocar("SOBRE");

            // The cycle runs while the Sobre page is on top. After the two Voltar calls, the bell
            // and MensagensUsuario must still be empty.
            new BackgroundService(60).StartJob().Wait();
            Aparelho.Voltar();
            Aparelho.Voltar();   // fecha o menu
            Aparelho.AguardarOcioso();

            Assert.IsType<MainPage>(Ambiente.Topo());
            Assert.Empty(Home().MensagensUsuario);
            Assert.Contains("[Botão] notificacao.png", Aparelho.Tela());
        }

        #region Auxiliares

        /// <summary>
        /// This walks Application.Current.MainPage as a NavigationPage, then its RootPage as
        /// MainPage, then the NavegacaoPrincipal root's BindingContext. Any cast throws if no user
        /// is logged in and the home layout is not on screen.
        /// </summary>
        private static HomeViewModel Home() => Aparelho.Executar(() =>
            (HomeViewModel)((MainPage)((NavigationPage)Application.Current.MainPage).RootPage).NavegacaoPrincipal.RootPage.BindingContext);

        /// <summary>Abre o menu lateral, toca a opção e devolve a página no topo.</summary>
        private static Page PeloMenu(string opcao)
        {
            // The page on top is read right after the menu tap.
            Ambiente.PeloMenu(opcao);
            var topo = Ambiente.Topo();
            // Any page other than MainPage or LoginPage is closed with Voltar, so the next menu
            // call starts from the home page. The page from before going back is still returned.
            if (!(topo is MainPage) && !(topo is LoginPage))
                Aparelho.Voltar();
            Aparelho.AguardarOcioso();
            return topo;
        }

        private static JObject UsuarioServidor(int id)
        {
            lock (Ambiente.Servidor.Dados)
                return (JObject)Ambiente.Servidor.Dados["usuarios"].First(u => (int)u["Id"] == id);
        }

        /// <summary>
        /// This helper takes no lock itself. The callers that change the array lock Dados around
        /// the call.
        /// </summary>
        private static JArray Mensagens() => (JArray)Ambiente.Servidor.Dados["mensagens"];

        private static string CriarImagem(int largura, int altura)
        {
            // Each call writes a new file under a torsafen-testes folder in the temp directory.
            // The name is a Guid in "N" format, 32 hex digits with no hyphens, so files never
            // clash.
            var arquivo = Path.Combine(Path.GetTempPath(), "torsafen-testes", Guid.NewGuid().ToString("N") + ".png");
            Directory.CreateDirectory(Path.GetDirectoryName(arquivo));
            using (var imagem = new SKBitmap(largura, altura))
            {
                // The bitmap is filled with a single color and encoded as PNG at quality 100. The
                // returned path is the one given to Aparelho.ImagemGaleria.
                imagem.Erase(SKColors.OrangeRed);
                using (var dados = SKImage.FromBitmap(imagem).Encode(SKEncodedImageFormat.Png, 100))
                    File.WriteAllBytes(arquivo, dados.ToArray());
            }

            return arquivo;
        }

        /// <summary>
        /// This polls the condition every 50 ms. It fails the test with "Tempo esgotado" once 10
        /// seconds pass without the condition becoming true.
        /// </summary>
        private static void Esperar(Func<bool> condicao)
        {
            var relogio = Stopwatch.StartNew();
            while (!condicao())
            {
                Assert.True(relogio.ElapsedMilliseconds < 10000, "Tempo esgotado");
                Thread.Sleep(50);
            }
        }

        #endregion
    }
}
