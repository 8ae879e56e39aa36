/*
 * Checks push notifications end to end. The steps are device registration on the fake server,
 * receipt and storage of each notification type, opening the app from a tapped push, and the
 * per-type lists with their delete and clear actions. Each payload is the JSON with Tipo and
 * Entidade built by Json from the objects below. Tipo 1, 2, 16 and 32 land in the aferição,
 * estoque mínimo, contas a pagar and troca de preço tables, as the row counts show. Entregar
 * simulates an arriving push and AbrirNotificacao a tapped one. Results are read from the screen,
 * the navigation stack, row counts in DB_TalleVex.db3 and the server's dispositivos array.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Com.OneSignal;
using Com.OneSignal.Abstractions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SQLite;
using TorsaFen.Dispositivo;
using TorsaFen.Meta.View;
using TorsaFen.Meta.View.Login;
using TorsaFen.Meta.View.Notificacoes;
using Xunit;

namespace TorsaFen.Tests
{
    /// <summary>
    /// Trabalhos 21–24: registro do push, notificações recebidas e guardadas, tela aberta por um
    /// push e as listas de notificações.
    /// </summary>
    public class NotificacoesTests
    {
        /// <summary>
        /// Types 1 and 2 carry one object as Entidade. Types 16 and 32 carry arrays, one stored row
        /// per element.
        /// </summary>
        private static readonly object Afericao = new { IdNotificacao = 101, IdEmpresa = 1, Cnpj = Ambiente.CnpjCentral, Descricao = "POSTO CENTRAL LTDA", Bico = "3", Caixa = "1", Litros = 20.0m, Frentista = "JOAO", DataHora = "2026-12-10T15:30:00" };
        private static readonly object Estoque = new { IdNotificacao = 201, IdEmpresa = 1, Cnpj = Ambiente.CnpjCentral, Data = "2026-12-11T08:00:00", Saldo = 150.5m, LocalEstoque = "TANQUE 1", DescricaoCompleta = "GASOLINA COMUM" };
        /// <summary>
        /// Two accounts with distinct IdNotificacao values, so two rows are stored.
        /// </summary>
        private static readonly object[] Contas =
        {
            new { IdNotificacao = 301, IdEmpresa = 1, Cnpj = Ambiente.CnpjCentral, Vencimento = "2026-12-20T00:00:00", Valor = "1.500,00", Numero = 55, TipoConta = "BOLETO" },
            new { IdNotificacao = 302, IdEmpresa = 1, Cnpj = Ambiente.CnpjCentral, Vencimento = "2026-12-21T00:00:00", Valor = "300,00", Numero = 56, TipoConta = "DUPLICATA" },
        };
        // O dia 02/12 é mais novo que 30/11, mas vem depois no texto "dd/MM/yyyy".
        private static readonly object[] Precos =
        {
            new { IdNotificacao = 402, IdEmpresa = 1, NumeroBico = "02", DataHora = "2026-11-30T09:00:00", Combustivel = "ETANOL", PrecoNovo = 4.299m, PrecoAntigo = 4.199m },
            new { IdNotificacao = 401, IdEmpresa = 1, NumeroBico = "01", DataHora = "2026-12-02T10:00:00", Combustivel = "GASOLINA", PrecoNovo = 6.199m, PrecoAntigo = 5.999m },
        };

        [Fact]
        public void Trabalho21_OsIdsDoAparelhoChegamAoServidorNaPartidaComUsuarioGuardado()
        {
            Ambiente.Ligar(Ambiente.CnpjCentral);
            // Sem usuário guardado nada é enviado.
            Assert.Empty(Dispositivos());

            Ambiente.Entrar("admin", "1234");
            // The restart with a stored user sends the player id, the push token and the company
            // CNPJ.
            Ambiente.Reiniciar();

            var dispositivo = Assert.Single(Dispositivos());
            Assert.Equal(OneSignal.Current.PlayerId, (string)dispositivo["UserID"]);
            Assert.Equal(OneSignal.Current.PushToken, (string)dispositivo["PushToken"]);
            Assert.Equal(Ambiente.CnpjCentral, (string)dispositivo["Cnpj"]);
            // A licença recusada limpa o usuário em seguida: a partida termina no login.
            Assert.IsType<LoginPage>(Ambiente.Topo());
        }

        [Fact]
        public void Trabalho22_CadaTipoDeNotificacaoRecebidaEGuardada()
        {
            Ambiente.Ligar(Ambiente.CnpjCentral);

            Entregar(1, Afericao);
            Entregar(2, Estoque);
            Entregar(16, Contas);
            Entregar(32, Precos);
            // A payload without the expected key must be ignored without raising an error on the
            // device.
            Executar(() => OneSignal.Current.EntregarNotificacao(new OSNotificationPayload { additionalData = new Dictionary<string, object> { ["outro"] = "{\"Tipo\":1}" } }));

            // Arrays store one row per element, so Contas and Precos give 2 rows each.
            Assert.Equal(1, Contar("NotificacaoAfericao"));
            Assert.Equal(1, Contar("NotificacaoEstoqueMinimo"));
            Assert.Equal(2, Contar("NotificacaoContasPagar"));
            Assert.Equal(2, Contar("NotificacaoTrocaPreco"));
            Assert.Empty(Aparelho.Erros);
        }

        [Fact]
        public void Trabalho23_AbrirUmaTrocaDePrecoMostraAListaSobAsNotificacoes()
        {
            Ambiente.Ligar(Ambiente.CnpjCentral);
            Ambiente.Entrar("admin", "1234");

            // A tapped price-change push opens its page on top of the notifications list.
            Aparelho.AbrirNotificacao(Json(32, Precos));
            Aparelho.AguardarOcioso();

            Assert.IsType<NotificacaoTrocaPrecoPage>(Ambiente.Topo());
            // Pilha takes a fresh copy of the stack on each call. The second-to-last page must be
            // the notifications list.
            Assert.IsType<NotificacoesPage>(Pilha()[Pilha().Count - 2]);
            Assert.Contains("GASOLINA", Aparelho.Tela());
        }

        [Fact]
        public void Trabalho24_CadaListaMostraOQueFoiGuardado()
        {
            Ambiente.Ligar(Ambiente.CnpjCentral);
            Ambiente.Entrar("admin", "1234");
            Entregar(1, Afericao);
            Entregar(2, Estoque);
            Entregar(16, Contas);
            Entregar(32, Precos);

            AbrirNotificacoes();
            // The value is shown exactly as the string that was sent, and the due date follows the
            // bar.
            Assert.Contains("Nº: 56 VALOR: 300,00 TIPO: DUPLICATA | 21/12/2026", Lista("Contas a Pagar"));
            // Uma aferição da tarde guarda a hora da tarde.
            Assert.Contains("JOAO | 10/12/2026 15:30:00", Lista("Aferições"));
            // A balance of 150.5 is shown with a comma and two decimals.
            Assert.Contains("GASOLINA COMUM SALDO: 150,50 | 11/12/2026 - TANQUE 1", Lista("Estoque Mínimo"));
            // A troca mais nova primeiro.
            var precos = Lista("Troca de Preço");
            // The screen text is the failure message, so a wrong order shows what was listed.
            Assert.True(precos.IndexOf("02/12/2026 10:00:00") < precos.IndexOf("30/11/2026 09:00:00"), precos);
        }

        [Fact]
        public void SemUsuarioGuardadoAbrirUmPushNaoAbreNada()
        {
            Ambiente.Ligar(Ambiente.CnpjCentral);

            // Each type is opened with no user stored. Array types get an empty array, the others
            // a minimal object.
            foreach (var tipo in new[] { 1, 2, 16, 32 })
            {
                Aparelho.AbrirNotificacao(Json(tipo, tipo == 16 || tipo == 32 ? (object)new object[0] : new { IdNotificacao = 1 }));
                Aparelho.AguardarOcioso();
            }

            // Nothing was pushed onto the stack: login is the only page.
            Assert.IsType<LoginPage>(Ambiente.Topo());
            Assert.Single(Pilha());
            Assert.Empty(Aparelho.Erros);
        }

        [Fact]
        public void ANotificacaoRepetidaAtualizaAMesmaLinha()
        {
            Ambiente.Ligar(Ambiente.CnpjCentral);
            Ambiente.Entrar("admin", "1234");
            Entregar(16, Contas);

            // Reusing IdNotificacao 301 with a new value updates that row instead of adding one,
            // so the count stays at 2.
            Entregar(16, new[] { new { IdNotificacao = 301, IdEmpresa = 1, Cnpj = Ambiente.CnpjCentral, Vencimento = "2026-12-20T00:00:00", Valor = "1.800,00", Numero = 55, TipoConta = "BOLETO" } });

            Assert.Equal(2, Contar("NotificacaoContasPagar"));
            AbrirNotificacoes();
            var contas = Lista("Contas a Pagar");
            Assert.Contains("VALOR: 1.800,00", contas);
            Assert.DoesNotContain("VALOR: 1.500,00", contas);
        }

        [Fact]
        public void RemoverUmaTrocaDePrecoPerguntaEContinuaRemovidaAoReabrir()
        {
            Ambiente.Ligar(Ambiente.CnpjCentral);
            Ambiente.Entrar("admin", "1234");
            Entregar(32, Precos);
            AbrirNotificacoes();
            Ambiente.Tocar("Troca de Preço");

            // "Não" guarda a linha; "Sim" a apaga.
            Aparelho.ProximaResposta(false);
            Ambiente.Tocar("ETANOL");
            Assert.Contains("ETANOL", Aparelho.Tela());
            Ambiente.Tocar("ETANOL");
            Assert.Equal("Deseja apagar a notificação?", Ambiente.UltimoAlerta);
            // The row leaves the list as soon as the answer is given.
            Assert.DoesNotContain("ETANOL", Aparelho.Tela());

            Voltar();
            var precos = Lista("Troca de Preço");
            Assert.DoesNotContain("ETANOL", precos);
            Assert.Contains("GASOLINA", precos);
            // The database confirms that only the other price change is left.
            Assert.Equal(1, Contar("NotificacaoTrocaPreco"));
        }

        [Fact]
        public void LimparPerguntaEEsvaziaSoAsDaEmpresaDoUsuario()
        {
            Ambiente.Ligar(Ambiente.CnpjCentral);
            Ambiente.Entrar("admin", "1234");
            Entregar(32, Precos);
            // Uma troca de outra empresa não aparece nem é apagada.
            Entregar(32, new[] { new { IdNotificacao = 499, IdEmpresa = 2, NumeroBico = "09", DataHora = "2026-12-03T10:00:00", Combustivel = "DIESEL S10", PrecoNovo = 5.5m, PrecoAntigo = 5.4m } });
            AbrirNotificacoes();
            Ambiente.Tocar("Troca de Preço");
            Assert.DoesNotContain("DIESEL", Aparelho.Tela());

            Ambiente.Tocar("limparTodos");

            Assert.Equal("Deseja remover todos os itens?", Ambiente.UltimoAlerta);
            Assert.DoesNotContain("GASOLINA", Aparelho.Tela());
            Voltar();
            Assert.DoesNotContain("GASOLINA", Lista("Troca de Preço"));
            // The one row left is the other company's price change.
            Assert.Equal(1, Contar("NotificacaoTrocaPreco"));
        }

        [Fact]
        public void ApagarUmaAfericaoPeloDetalheVoltaAListaSemEla()
        {
            Ambiente.Ligar(Ambiente.CnpjCentral);
            Ambiente.Entrar("admin", "1234");
            Entregar(1, Afericao);
            AbrirNotificacoes();
            Ambiente.Tocar("Aferições");

            Ambiente.Tocar("JOAO");
            Assert.IsType<AfericaoDetalhesPage>(Ambiente.Topo());
            Assert.Contains("10/12/2026 15:30:00", Aparelho.Tela());
            // On the detail page the same button deletes only this item, then returns to the list.
            Ambiente.Tocar("limparTodos");

            Assert.Equal("Deseja Apagar a Notificação?", Ambiente.UltimoAlerta);
            Assert.IsType<AfericaoPage>(Ambiente.Topo());
            Assert.DoesNotContain("JOAO", Aparelho.Tela());
            Assert.Equal(0, Contar("NotificacaoAfericao"));
        }

        #region Ajudantes

        /// <summary>
        /// Serialises the outer object that every push payload here uses, with Tipo and Entidade.
        /// </summary>
        private static string Json(int tipo, object entidade) => JsonConvert.SerializeObject(new { Tipo = tipo, Entidade = entidade });

        /// <summary>Um push chega ao aparelho (o serviço de push chama o tratador de recebidas).</summary>
        private static void Entregar(int tipo, object entidade)
        {
            Aparelho.EntregarNotificacao(Json(tipo, entidade));
            Aparelho.AguardarOcioso();
        }

        /// <summary>
        /// Runs the action through the device, then waits until it is idle before the asserts.
        /// </summary>
        private static void Executar(System.Action acao)
        {
            Aparelho.Executar(acao);
            Aparelho.AguardarOcioso();
        }

        private static void Voltar()
        {
            Aparelho.Voltar();
            Aparelho.AguardarOcioso();
        }

        /// <summary>Menu lateral → Notificações.</summary>
        private static void AbrirNotificacoes()
        {
            Ambiente.PeloMenu("Notificações");
        }

        /// <summary>Abre a lista pela tela de notificações, lê a tela e volta a ela.</summary>
        private static string Lista(string opcao)
        {
            // The option is tapped on the notifications screen, and Voltar returns there for the
            // next list.
            Ambiente.Tocar(opcao);
            var tela = Aparelho.Tela();
            Voltar();
            return tela;
        }

        /// <summary>
        /// The stack is read through Aparelho.Executar, and the caller gets that list back.
        /// </summary>
        private static IReadOnlyList<Xamarin.Forms.Page> Pilha() =>
            Aparelho.Executar(() => Xamarin.Forms.Application.Current.MainPage.Navigation.NavigationStack);

        private static int Contar(string tabela)
        {
            using (var conexao = new SQLiteConnection(Path.Combine(Ambiente.Pasta, "DB_TalleVex.db3")))
            {
                // tabela is a fixed name passed by these tests. COUNT(*) returns 0 for an empty
                // table.
                return conexao.ExecuteScalar<int>("SELECT COUNT(*) FROM " + tabela);
            }
        }

        private static List<JObject> Dispositivos()
        {
            lock (Ambiente.Servidor.Dados)
            {
                // Returns a new list of the live device objects. Cast throws if an entry is not a
                // JSON object.
                return Ambiente.Servidor.Dados["dispositivos"].Cast<JObject>().ToList();
            }
        }

        #endregion
    }
}
