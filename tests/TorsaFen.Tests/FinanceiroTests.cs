/*
 * Drives the Android app end to end through `Ambiente` and `Aparelho` to test two screens:
 * approval of pending entries and partner credit release. Each test starts a fresh substitute
 * server and app folder with `Ligar` and logs in. It moves by tapping visible texts, then checks
 * four things: the screen dump from `Aparelho.Tela`, the recorded alerts, the type of the page on
 * top, and the server's JSON data. That JSON is read and changed only while holding a lock on
 * `Servidor.Dados`. List rows are taken from the dump as the lines after "[Lista]" that start with
 * "    - ", with ".png" icon tokens dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using TorsaFen.Dispositivo;
using TorsaFen.Meta.View.Financeiro;
using Xamarin.Forms;
using Xunit;

namespace TorsaFen.Tests
{
    /// <summary>Trabalhos 19 (aprovação de lançamentos) e 20 (liberação de crédito).</summary>
    public class FinanceiroTests
    {
        /// <summary>
        /// Clears the filter first, so searching without a company gives the company alert. Tapping
        /// TIPO TÍTULO without a company must add exactly one alert and leave the filter page on
        /// top.
        /// </summary>
        [Fact]
        public void AprovacaoDeLancamentos()
        {
            AbrirAprovacao();

            Ambiente.Tocar("limparTodos.png");
            Ambiente.Tocar("BUSCAR LANÇAMENTOS");
            Assert.Equal("Selecione uma empresa antes de continuar.", Ambiente.UltimoAlerta);
            // The count taken here lets the next assertion prove that the tap added exactly one
            // alert.
            var alertas = Aparelho.Alertas.Count;
            Ambiente.Tocar("TIPO TÍTULO");
            Assert.Equal(alertas + 1, Aparelho.Alertas.Count);
            Assert.IsType<AprovacaoLancamentoFiltroPage>(Ambiente.Topo());

            Ambiente.Tocar("EMPRESA");
            Ambiente.Tocar("POSTO CENTRAL LTDA");
            Ambiente.Tocar("PARCEIROS");
            Ambiente.Tocar("PETRO SUL");
            Ambiente.Tocar("TIPO TÍTULO");
            Ambiente.Tocar("chave FORNECEDORES");
            Ambiente.Tocar("chave PAGAMENTO DINHEIRO");
            Ambiente.Tocar("SELECIONAR");
            Assert.Contains("FORNECEDORES, PAGAMENTO DINHEIRO", Aparelho.Tela());
            Ambiente.Tocar("BUSCAR LANÇAMENTOS");

            Assert.IsType<AprovacaoLancamentoResultadoPage>(Ambiente.Topo());
            // Row order follows the server data for the chosen partner and the two switched-on
            // title types.
            Assert.Equal(new[] { "PAGAMENTO DE FRETE", "FATURA" }, Linhas());

            Ambiente.Tocar("detalhes.png");
            var popup = Aparelho.Tela();
            Assert.Contains("AprovacaoLancamentoDetalhesModalPage", popup);
            Assert.Contains("DISTRIBUIDORA PETRO SUL S/A", popup);
            Assert.Contains("R$ 450,00", popup);
            Assert.Contains("DINHEIRO", popup);
            // The details popup is closed by tapping outside it. The wait lets the page settle
            // before the row switches are tapped.
            Aparelho.TocarFora();
            Aparelho.AguardarOcioso();

            Ambiente.Tocar("chave PAGAMENTO DE FRETE");
            Ambiente.Tocar("chave FATURA");
            Ambiente.Tocar("APROVAR");

            // The confirmation question is the second-to-last alert and the success message is the
            // last, so the question comes before the request.
            Assert.Equal("Deseja realmente continuar esta operação?", Aparelho.Alertas[Aparelho.Alertas.Count - 2].Mensagem);
            Assert.Equal("Lançamentos aprovados com sucesso!", Ambiente.UltimoAlerta);
            Assert.Empty(Linhas());
            // These states are read from the server: the first two entries in its array are now
            // approved, and the rest are untouched.
            Assert.Equal(new[] { "APROVADO", "APROVADO", "PENDENTE", "PENDENTE" }, Situacoes());

            // Going back and searching again finds nothing, because no pending entry is left for
            // this filter.
            Aparelho.Voltar();
            Aparelho.AguardarOcioso();
            Ambiente.Tocar("BUSCAR LANÇAMENTOS");
            Assert.Equal("Não existe dados para filtro informado.", Ambiente.UltimoAlerta);
        }

        [Fact]
        public void NegarSoComSelecaoEConfirmacao()
        {
            AbrirAprovacao();
            Ambiente.Tocar("BUSCAR LANÇAMENTOS");
            // Without a company or type filter, three of the four server entries are listed.
            Assert.Equal(3, Linhas().Count);
            var alertas = Aparelho.Alertas.Count;

            // Nada selecionado: nem pergunta.
            Ambiente.Tocar("NEGAR");
            // With no row selected, NEGAR does nothing, not even a confirmation.
            Assert.Equal(alertas, Aparelho.Alertas.Count);

            Ambiente.Tocar("chave ADIANTAMENTO");
            // The next confirmation is answered "NÃO". The row count and the server data must stay
            // unchanged.
            Aparelho.ProximaResposta(false);
            Ambiente.Tocar("NEGAR");
            Assert.Equal("NÃO", Aparelho.Alertas.Last().Resposta);
            Assert.Equal(3, Linhas().Count);
            Assert.All(Situacoes(), s => Assert.Equal("PENDENTE", s));

            // The selection survives the refused confirmation, so this second NEGAR denies
            // ADIANTAMENTO, the third entry in the server array.
            Ambiente.Tocar("NEGAR");
            Assert.Equal("Lançamentos negados com sucesso!", Ambiente.UltimoAlerta);
            Assert.Equal(new[] { "PAGAMENTO DE FRETE", "FATURA" }, Linhas());
            Assert.Equal(new[] { "PENDENTE", "PENDENTE", "NEGADO", "PENDENTE" }, Situacoes());
        }

        [Fact]
        public void ServidorRecusaAAprovacaoEOLancamentoFica()
        {
            AbrirAprovacao();
            Ambiente.Tocar("BUSCAR LANÇAMENTOS");
            // Outro usuário decidiu o lançamento depois da busca: o servidor responde false.
            lock (Ambiente.Servidor.Dados) Lancamentos()[0]["Situacao"] = "NEGADO";

            // After the server refuses, the entry must stay in the list and the error alert must
            // be shown.
            Ambiente.Tocar("chave PAGAMENTO DE FRETE");
            Ambiente.Tocar("APROVAR");

            Assert.Equal("Ocorreu um erro ao aprovar os lançamentos!", Ambiente.UltimoAlerta);
            Assert.Contains("PAGAMENTO DE FRETE", Linhas());
        }

        [Fact]
        public void BuscaUsaAEmpresaEscolhidaEOTipo()
        {
            AbrirAprovacao();
            Ambiente.Tocar("EMPRESA");
            Ambiente.Tocar("POSTO RODOVIA LTDA");

            // Takes the first `Picker` under the top page as the title-type selector. That only
            // holds while it comes first in the logical tree.
            Escolher(Seletores()[0], "DESPESA/A PAGAR");
            Ambiente.Tocar("BUSCAR LANÇAMENTOS");
            Assert.Equal("Não existe dados para filtro informado.", Ambiente.UltimoAlerta);

            Escolher(Seletores()[0], "FATURA");
            Ambiente.Tocar("BUSCAR LANÇAMENTOS");
            // FATURA gives exactly one row for POSTO RODOVIA, and its full text, not just its
            // first token, carries the amount.
            Assert.Contains("R$ 52.000,00", Assert.Single(Linhas(true)));
        }

        [Fact]
        public void LiberacaoDeCredito()
        {
            Ambiente.Ligar(Ambiente.CnpjCentral);
            Ambiente.Entrar("admin", "1234");
            Ambiente.PeloMenu("Liberação de Crédito");
            // A ação 2 pede a senha de um usuário com a permissão.
            Assert.Contains("SenhaPerfilAcessoPage", Aparelho.Tela());
            Ambiente.Digitar("Login", "gerente");
            Ambiente.Digitar("Senha", "4321");
            Ambiente.Tocar("CONFIRMAR");

            Assert.IsType<LiberacaoCreditoFiltroPage>(Ambiente.Topo());
            Assert.Contains("TRANSPORTADORA ALFA LTDA", Aparelho.Tela());
            Ambiente.Tocar("EMPRESA");
            Ambiente.Tocar("POSTO RODOVIA LTDA");
            Assert.Equal(3, Linhas().Count);
            // The filter is typed in lower case but still leaves one row, so matching ignores case
            // here.
            Ambiente.Digitar("Filtro", "agro");
            Assert.Equal(new[] { "AGROPECUARIA BOA VISTA LTDA" }, Linhas());
            Ambiente.Tocar("AGROPECUARIA");

            Assert.IsType<LiberacaoCreditoDetalhesPage>(Ambiente.Topo());
            Assert.Contains("Crédito Restante:\n  [Campo 5] : 8.730,00", Aparelho.Tela());
            Ambiente.Digitar("3", "12000");
            // Typing 12000 into field 3 raises the remaining credit from 8.730,00 to 10.730,00,
            // which is 2.000,00 more.
            Assert.Contains("Crédito Restante:\n  [Campo 5] : 10.730,00", Aparelho.Tela());
            // As tabelas de preço são as da empresa escolhida (S-06).
            var prazo = Ambiente.Topo().FindByName<Picker>("pckTipoPrecoPrazo");
            Assert.Equal(new[] { "A VISTA", "A PRAZO" }, Aparelho.Executar(() => prazo.Items.ToList()));
            Escolher(prazo, "A VISTA");
            Ambiente.Tocar("SALVAR");

            Assert.Equal("CONFIGURAÇÃO ALTERADA COM SUCESSO!", Ambiente.UltimoAlerta);
            Assert.IsType<LiberacaoCreditoFiltroPage>(Ambiente.Topo());
            // The save reaches the server: partner 21 gets the typed limit, and the chosen price
            // table arrives as id 4.
            var parceiro = Parceiro(21);
            Assert.Equal(12000m, (decimal)parceiro["LimiteOnlinePrazo"]);
            Assert.Equal(4, (long)parceiro["IdTipoPrecoPrazo"]);
        }

        [Fact]
        public void FiltroDigitadoAntesDeChegaremOsParceirosNaoDaErro()
        {
            Ambiente.Ligar(Ambiente.CnpjCentral);
            Ambiente.Entrar("gerente", "4321");
            Aparelho.AbrirMenu();
            Aparelho.AguardarOcioso();

            // O servidor segura a resposta dos parceiros enquanto o usuário digita o filtro.
            lock (Ambiente.Servidor.Dados)
            {
                Aparelho.Tocar("Liberação de Crédito");
                Aparelho.AguardarOcioso(1000);
                Aparelho.Digitar("Filtro", "JOAO");
                Aparelho.AguardarOcioso(1000);
            }
            // Once the lock is released, the held response arrives after the filter was typed. The
            // page must survive that.
            Aparelho.AguardarOcioso();

            Assert.IsType<LiberacaoCreditoFiltroPage>(Ambiente.Topo());
        }

        [Fact]
        public void ParceiroSoPrazoComLimiteIlegivelGuardaOLimiteAntigo()
        {
            Ambiente.Ligar(Ambiente.CnpjCentral);
            Ambiente.Entrar("gerente", "4321");
            // Sem senha para quem tem a permissão sem senha.
            Ambiente.PeloMenu("Liberação de Crédito");
            // This partner has term credit only: the screen has no cheque section, shows the
            // blocked status and shows a negative balance.
            Ambiente.Tocar("MARIA OLIVEIRA");

            var tela = Aparelho.Tela();
            Assert.DoesNotContain("Cliente Cheque", tela);
            Assert.Contains("CLIENTE BLOQUEADO", tela);
            Assert.Contains("-320,00", tela);
            // The unreadable "mil" leaves the old limit of 1.000,00 in place. The note is saved in
            // upper case.
            Ambiente.Digitar("3", "mil");
            Ambiente.Digitar("2", "renegociado");
            Assert.Contains("1.000,00", Aparelho.Tela());
            Ambiente.Tocar("SALVAR");

            var parceiro = Parceiro(14);
            Assert.Equal(1000m, (decimal)parceiro["LimiteOnlinePrazo"]);
            Assert.Equal("RENEGOCIADO", (string)parceiro["Observacao"]);
        }

        [Fact]
        public void BuscaDeParceirosCanceladaMostraTodosDeNovo()
        {
            Ambiente.Ligar(Ambiente.CnpjCentral);
            Ambiente.Entrar("gerente", "4321");
            Ambiente.PeloMenu("Liberação de Crédito");
            var todos = Linhas();
            Ambiente.Digitar("Filtro", "MARIA");
            Assert.Equal(new[] { "MARIA OLIVEIRA ME" }, Linhas());

            // Cancelar a busca deixa o texto nulo.
            Ambiente.Digitar("Filtro", null);

            Assert.Equal(todos, Linhas());
        }

        [Fact]
        public void ServidorRecusaAAlteracaoDoCredito()
        {
            Ambiente.Ligar(Ambiente.CnpjCentral);
            Ambiente.Entrar("gerente", "4321");
            Ambiente.PeloMenu("Liberação de Crédito");
            Ambiente.Tocar("JOAO DA SILVA");
            // Removes partner 12 from the server array after its details are open, so the save is
            // refused and the details page stays on top.
            lock (Ambiente.Servidor.Dados) Parceiro(12).Remove();

            Ambiente.Tocar("SALVAR");

            Assert.StartsWith("Não foi possível alterar as informações do cliente.", Ambiente.UltimoAlerta);
            Assert.IsType<LiberacaoCreditoDetalhesPage>(Ambiente.Topo());
        }

        /// <summary>Admin no Posto Central, pendências de hoje (o período começa no dia 1º), o filtro aberto.</summary>
        private static void AbrirAprovacao()
        {
            // Sets every entry's request time to today at 08:00 before login, so the default
            // period, which starts on the 1st of the month, includes them all.
            Ambiente.Ligar(Ambiente.CnpjCentral);
            lock (Ambiente.Servidor.Dados)
                foreach (var lancamento in Lancamentos())
                    lancamento["Solicitacao"] = DateTime.Today.ToString("yyyy-MM-ddT08:00:00");
            Ambiente.Entrar("admin", "1234");
            Ambiente.PeloMenu("Aprovação de Lançamentos");
            Assert.IsType<AprovacaoLancamentoFiltroPage>(Ambiente.Topo());
        }

        /// <summary>
        /// Returns the live objects of the server array, not copies. Callers hold the lock on
        /// `Servidor.Dados`, and changes go straight into the server's answers.
        /// </summary>
        private static List<JObject> Lancamentos() => ((JArray)Ambiente.Servidor.Dados["lancamentos"]).Cast<JObject>().ToList();

        private static List<string> Situacoes()
        {
            lock (Ambiente.Servidor.Dados) return Lancamentos().Select(l => (string)l["Situacao"]).ToList();
        }

        /// <summary>
        /// `Single` throws unless exactly one partner has the id. The returned object is live, so
        /// `Remove` on it deletes the partner from the server.
        /// </summary>
        private static JObject Parceiro(long id)
        {
            lock (Ambiente.Servidor.Dados)
                return ((JArray)Ambiente.Servidor.Dados["parceiros"]).Cast<JObject>().Single(p => (long)p["Id"] == id);
        }

        /// <summary>As linhas da lista na tela: o primeiro texto de cada uma (ou a linha inteira).</summary>
        private static List<string> Linhas(bool inteiras = false) => Aparelho.Tela().Split('\n')
            .SkipWhile(l => l.Trim() != "[Lista]").Skip(1).TakeWhile(l => l.StartsWith("    - "))
            .Select(l => l.Substring(6).Split(" | ").Where(t => !t.EndsWith(".png")).ToList())
            .Select(t => inteiras ? string.Join(" | ", t) : t[0]).ToList();

        /// <summary>
        /// Runs on the app thread through `Aparelho.Executar`. Pickers come back in tree order,
        /// each element before its children.
        /// </summary>
        private static List<Picker> Seletores() => Aparelho.Executar(() => Descendentes(Ambiente.Topo()).OfType<Picker>().ToList());

        /// <summary>
        /// Depth-first walk over logical children. Each child is followed by all of its own
        /// descendants before its next sibling.
        /// </summary>
        private static IEnumerable<Element> Descendentes(Element elemento) =>
            ((IElementController)elemento).LogicalChildren.SelectMany(f => new[] { f }.Concat(Descendentes(f)));

        /// <summary>O dedo escolhe um item do seletor.</summary>
        private static void Escolher(Picker seletor, string item)
        {
            // `IndexOf` returns -1 for an item that is not there, which leaves the picker with no
            // selection.
            Aparelho.Executar(() => seletor.SelectedIndex = seletor.Items.IndexOf(item));
            // Waits for the work started by the selection change to finish before the caller goes
            // on.
            Aparelho.AguardarOcioso();
        }
    }
}
