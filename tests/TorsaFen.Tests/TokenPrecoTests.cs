/*
 * Exercises the token list, token generation and fuel price change screens against the fake
 * server, each reached from the menu after an admin login on the central company. Tests act
 * through Ambiente and Aparelho and answer confirmation dialogs in advance with ProximaResposta.
 * They check both the screen text and the server's JSON in Ambiente.Servidor.Dados, which the
 * helpers read under a lock on that object. Some tests edit or remove server rows, or dispose the
 * server, between screen steps to force refusals and load errors.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using TorsaFen.Dispositivo;
using TorsaFen.Meta.View;
using TorsaFen.Meta.View.Token;
using Xunit;

namespace TorsaFen.Tests
{
    /// <summary>
    /// Trabalhos 25 (lista de tokens), 26 (gerar token) e 27 (troca de preço do combustível), da
    /// MainPage, por trás da licença, contra o servidor substituto.
    /// </summary>
    public class TokenPrecoTests
    {
        [Fact]
        public void Trabalho25_ListaTokensERemoveUmNaoUtilizado()
        {
            AbrirPeloMenu("Token");
            // Both seeded keys are listed by default; the first Excluir removes 730155 together
            // with the server row whose Id is 2.
            Assert.Contains("730155", Aparelho.Tela());
            Assert.Contains("482913", Aparelho.Tela());

            // The queued true answers the confirmation dialog that Excluir raises.
            Aparelho.ProximaResposta(true);
            Ambiente.Tocar("Excluir");

            Assert.Equal("TOKEN REMOVIDO COM SUCESSO", Ambiente.UltimoAlerta);
            Assert.DoesNotContain("730155", Aparelho.Tela());
            Assert.Null(Token(2));
        }

        [Fact]
        public void Trabalho26_GeraTokenMostraCopiaEVoltaALista()
        {
            AbrirPeloMenu("Token");
            Ambiente.Tocar("NOVO TOKEN");
            Ambiente.Tocar("GERAR TOKEN");
            // Generating with no cash register switched on only alerts.
            Assert.Equal("O campo Caixa é obrigatório!", Ambiente.UltimoAlerta);

            // Switch 2 turns on a single register, which the server stores as Caixas [1]; picking
            // 2 HORAS gives a non-null expiry.
            Controle(() => Aparelho.Alternar(2));
            Controle(() => Aparelho.Selecionar(1, "2 HORAS"));
            Ambiente.Tocar("GERAR TOKEN");

            var novo = UltimoToken();
            var chave = (string)novo["Chave"];
            Assert.Equal(new long[] { 1 }, novo["Caixas"].Values<long>());
            Assert.NotNull((string)novo["DataHoraValidade"]);
            // The generated key must be the line right after the close button in the modal's
            // screen text.
            Assert.Contains("(TokenModalPage)\n  TOKEN GERADO\n  [Botão] cancelar.png\n  " + chave, Aparelho.Tela());

            Ambiente.Tocar("COPIAR");
            Assert.Equal(chave, Xamarin.Essentials.Clipboard.GetTextAsync().Result);
            Assert.Contains("COPIADO", Aparelho.Tela());

            // Closing the modal returns to the list, which now shows the new key.
            Ambiente.Tocar("cancelar.png");
            Assert.IsType<ListaTokenPage>(Ambiente.Topo());
            Assert.Contains("- CHAVE: | " + chave, Aparelho.Tela());
        }

        [Fact]
        public void Trabalho27_TrocaPrecoEReleONovoPeloSeletor()
        {
            AbrirPeloMenu("Troca Preço");
            // Choosing fuel and price type loads the current price, shown with three decimals.
            EscolherCombustivelETipo("GASOLINA", "A VISTA");
            Assert.Contains("PREÇO ATUAL | 5,990", Aparelho.Tela());

            Ambiente.Digitar("1", "6,19");
            Ambiente.Tocar("ALTERAR PREÇO");

            Assert.Equal("PREÇO ALTERADO COM SUCESSO!", Ambiente.UltimoAlerta);
            // The ids are company 1, fuel 3, price type 1, and the server row now holds 6.19.
            // After saving, the fuel resets to NENHUM but the company stays, and choosing again
            // reads the new price back.
            Assert.Equal(6.19m, Preco(1, 3, 1));
            Assert.Contains("COMBUSTÍVEL | NENHUM", Aparelho.Tela());
            Assert.Contains("EMPRESA | POSTO CENTRAL LTDA", Aparelho.Tela());
            EscolherCombustivelETipo("GASOLINA", "A VISTA");
            Assert.Contains("PREÇO ATUAL | 6,190", Aparelho.Tela());
        }

        [Fact]
        public void Token_RecusarNaoRemoveEUsadoNoServidorMostraOMotivo()
        {
            AbrirPeloMenu("Token");

            // A false answer declines the confirmation, so the row stays on the server.
            Aparelho.ProximaResposta(false);
            Ambiente.Tocar("Excluir");
            Assert.NotNull(Token(2));

            // Usado depois de listado: o servidor recusa e a linha fica.
            lock (Ambiente.Servidor.Dados) Token(2)["DataHoraUtilizacao"] = DateTime.Now.ToString("s");
            Aparelho.ProximaResposta(true);
            Ambiente.Tocar("Excluir");

            Assert.Equal("Token já utilizado", Ambiente.UltimoAlerta);
            Assert.Contains("730155", Aparelho.Tela());
            Assert.NotNull(Token(2));
        }

        [Fact]
        public void Token_DataEscolhidaFiltraEListaEsvaziadaMostraOPrimeiroTokenNovo()
        {
            AbrirPeloMenu("Token");
            // Picking yesterday in the first date picker leaves only the tokens of that day in the
            // list.
            Controle(() => Aparelho.Datar(1, DateTime.Today.AddDays(-1)));
            Assert.Contains("730155", Aparelho.Tela());
            Assert.DoesNotContain("482913", Aparelho.Tela());

            // Sem o último token a lista mostra a mensagem de vazia.
            Aparelho.ProximaResposta(true);
            Ambiente.Tocar("Excluir");
            Assert.Contains("Não existem tokens", Aparelho.Tela());

            // Todos os caixas pela chave "Selecionar todos", sem limite de horas.
            Ambiente.Tocar("NOVO TOKEN");
            // Switch 1 selects all registers, giving Caixas [1, 2]; 0 = ILIMITADO leaves
            // DataHoraValidade null.
            Controle(() => Aparelho.Alternar(1));
            Controle(() => Aparelho.Selecionar(1, "0 = ILIMITADO"));
            Ambiente.Tocar("GERAR TOKEN");
            var novo = UltimoToken();
            Assert.Equal(new long[] { 1, 2 }, novo["Caixas"].Values<long>());
            Assert.Null((string)novo["DataHoraValidade"]);

            Ambiente.Tocar("cancelar.png");
            Assert.Contains((string)novo["Chave"], Aparelho.Tela());
            Assert.DoesNotContain("Não existem tokens", Aparelho.Tela());
        }

        [Fact]
        public void Token_SemValidadeEmHorasNaoGera()
        {
            AbrirPeloMenu("Token");
            Ambiente.Tocar("NOVO TOKEN");
            // Counted before the attempt, so an unchanged count shows nothing was stored.
            var antes = Tokens().Count();

            Controle(() => Aparelho.Alternar(3));
            Ambiente.Tocar("GERAR TOKEN");

            Assert.Equal("O campo Validade em Horas é obrigatório!", Ambiente.UltimoAlerta);
            Assert.Equal(antes, Tokens().Count());
            Assert.IsType<TokenPage>(Ambiente.Topo());
        }

        [Fact]
        public void Token_CaixasSemServidorMostramOErroEOkVoltaATelaDoToken()
        {
            AbrirPeloMenu("Token");
            // With the fake server disposed the register load fails, which pushes
            // MensagemErroPage; OK pops back to TokenPage.
            Ambiente.Servidor.Dispose();

            Ambiente.Tocar("NOVO TOKEN");

            Assert.IsType<MensagemErroPage>(Ambiente.Topo());
            Assert.Contains("Ocorreu um erro ao carregar os dados.", Aparelho.Tela());
            Ambiente.Tocar("OK");
            Assert.IsType<TokenPage>(Ambiente.Topo());
        }

        [Fact]
        public void Preco_CadaCampoQueFaltaDaSuaMensagem()
        {
            AbrirPeloMenu("Troca Preço");
            // Clearing removes the company, so each later tap meets the next missing field in
            // turn: company, fuel, price type, then price.
            Ambiente.Tocar("limparTodos.png");
            Ambiente.Tocar("COMBUSTÍVEL");
            Assert.Equal("Selecione uma Empresa antes de continuar.", Ambiente.UltimoAlerta);

            Ambiente.Tocar("EMPRESA");
            Ambiente.Tocar("POSTO RODOVIA");
            Ambiente.Tocar("TIPO DE PREÇO");
            Assert.Equal("Selecione um Combustível antes de continuar.", Ambiente.UltimoAlerta);

            Ambiente.Tocar("COMBUSTÍVEL");
            Ambiente.Tocar("DIESEL");
            // The price type is still unset here, so its message comes before any check of the
            // typed value.
            Ambiente.Digitar("1", "6.5");
            Ambiente.Tocar("ALTERAR PREÇO");
            Assert.Equal("O Tipo de Preço Informado é Inválido.", Ambiente.UltimoAlerta);

            Ambiente.Tocar("TIPO DE PREÇO");
            Ambiente.Tocar("A PRAZO");
            Ambiente.Digitar("1", "0");
            Ambiente.Tocar("ALTERAR PREÇO");
            Assert.Equal("O Preço Informado é Inválido.", Ambiente.UltimoAlerta);
            // The refused zero price left company 2's diesel A PRAZO row at its earlier 6.55.
            Assert.Equal(6.55m, Preco(2, 7, 5));
        }

        [Fact]
        public void Preco_OutraEmpresaGravaNelaERecusaDoServidorMantemOFormulario()
        {
            AbrirPeloMenu("Troca Preço");
            Ambiente.Tocar("EMPRESA");
            Ambiente.Tocar("POSTO RODOVIA");
            EscolherCombustivelETipo("DIESEL", "A PRAZO");
            Ambiente.Digitar("1", "6,5");
            Ambiente.Tocar("ALTERAR PREÇO");

            Assert.Equal("PREÇO ALTERADO COM SUCESSO!", Ambiente.UltimoAlerta);
            // The write lands on company 2's row only; company 1's row (1, 5, 2) keeps 6.49.
            Assert.Equal(6.5m, Preco(2, 7, 5));
            Assert.Equal(6.49m, Preco(1, 5, 2));

            EscolherCombustivelETipo("DIESEL", "A VISTA");
            // Removing the A VISTA row on the server makes it refuse the change, and the form
            // keeps both the fuel and the typed 7.
            lock (Ambiente.Servidor.Dados) Linha(2, 7, 4).Remove();
            Ambiente.Digitar("1", "7");
            Ambiente.Tocar("ALTERAR PREÇO");

            Assert.StartsWith("Não foi possível trocar o preço", Ambiente.UltimoAlerta);
            Assert.Contains("COMBUSTÍVEL | DIESEL S10", Aparelho.Tela());
            Assert.Contains("[Campo 1] : 7", Aparelho.Tela());
        }

        private static void AbrirPeloMenu(string item)
        {
            Ambiente.Ligar(Ambiente.CnpjCentral);
            Ambiente.Entrar("admin", "1234");
            Ambiente.PeloMenu(item);
        }

        private static void Controle(Action acao)
        {
            // Runs a device action and then waits for idle, so the next screen read reflects it.
            acao();
            Aparelho.AguardarOcioso();
        }

        private static void EscolherCombustivelETipo(string combustivel, string tipo)
        {
            Ambiente.Tocar("COMBUSTÍVEL");
            Ambiente.Tocar(combustivel);
            Ambiente.Tocar("TIPO DE PREÇO");
            Ambiente.Tocar(tipo);
        }

        private static JObject[] Tokens()
        {
            // Copies the token rows into an array under the lock, so callers filter a snapshot
            // instead of the live JArray.
            lock (Ambiente.Servidor.Dados) return ((JArray)Ambiente.Servidor.Dados["tokens"]).Cast<JObject>().ToArray();
        }

        /// <summary>
        /// Returns null when no row has that Id, which is how deletion is asserted.
        /// </summary>
        private static JObject Token(long id) => Tokens().FirstOrDefault(t => (long)t["Id"] == id);

        /// <summary>
        /// The highest Id counts as the newest token; Last throws if there are none.
        /// </summary>
        private static JObject UltimoToken() => Tokens().OrderBy(t => (long)t["Id"]).Last();

        /// <summary>
        /// Single throws unless exactly one row matches all three ids; it takes no lock itself, so
        /// callers hold it.
        /// </summary>
        private static JObject Linha(long empresa, long combustivel, long tipo) =>
            ((JArray)Ambiente.Servidor.Dados["precos"]).Cast<JObject>()
                .Single(p => (long)p["IdEmpresa"] == empresa && (long)p["IdCombustivel"] == combustivel && (long)p["IdTipoPreco"] == tipo);

        private static decimal Preco(long empresa, long combustivel, long tipo)
        {
            // Reads the row under the lock and converts its JSON Preco value to decimal.
            lock (Ambiente.Servidor.Dados) return (decimal)Linha(empresa, combustivel, tipo)["Preco"];
        }
    }
}
