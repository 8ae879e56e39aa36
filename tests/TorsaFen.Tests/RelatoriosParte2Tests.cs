/*
 * Drives seven report screens end to end through the shared Ambiente and Aparelho helpers. Each
 * test logs in as admin on the central company, opens Relatórios and optionally a report, then
 * taps and types on the simulated device. It then asserts on the rendered screen text or on the
 * last alert. Linhas pulls the items of the first list out of the flat screen text and Trecho cuts
 * the part between two headings, so the asserted strings depend on the exact layout the device
 * helper prints. Some tests edit the fake server's Dados under a lock before searching, so the
 * result reflects the edited data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using TorsaFen.Dispositivo;
using Xamarin.Forms;
using Xunit;

namespace TorsaFen.Tests
{
    /// <summary>
    /// Trabalhos 35 a 41: os relatórios Produto Sem Giro, Projeção de Venda, Ranking de Frentistas,
    /// Vendas de Mercadoria, Vendas em Tempo Real, Venda por Finalizadora e Venda de Combustível,
    /// cada um aberto da tela Relatórios, com o filtro e as telas de resultado.
    /// </summary>
    public class RelatoriosParte2Tests
    {
        /// <summary>
        /// Expected alert when a search runs with no company selected; compared exactly against
        /// Ambiente.UltimoAlerta, so any change in the app's wording fails the loop tests.
        /// </summary>
        private const string SemEmpresa = "Selecione uma empresa antes de continuar.";
        /// <summary>
        /// Expected alert when the chosen period has no rows for the report; also compared exactly.
        /// </summary>
        private const string SemDados = "Não existe dados para filtro informado.";

        #region Trabalhos

        [Fact]
        public void ProdutoSemGiroListaOsSemVendaEABuscaRenumera()
        {
            AbrirRelatorio("Produto Sem Giro");

            // The list is numbered from 1 in display order; REFRIGERANTE has sales and so must not
            // appear.
            Ambiente.Tocar("BUSCAR PRODUTOS");

            var tela = Aparelho.Tela();
            Assert.Contains("1 | ADITIVO RADIADOR 1L", tela);
            Assert.Contains("2 | CHOCOLATE BARRA 90G", tela);
            Assert.DoesNotContain("REFRIGERANTE", tela);

            // Typing in the Filtro field narrows the list and renumbers it, leaving the aditivo as
            // item 1 and dropping the chocolate.
            Ambiente.Digitar("Filtro", "ADITIVO");

            tela = Aparelho.Tela();
            Assert.Contains("1 | ADITIVO RADIADOR 1L", tela);
            Assert.DoesNotContain("CHOCOLATE", tela);
        }

        [Fact]
        public void ProdutoSemGiroComABuscaCanceladaMostraTodosDeNovo()
        {
            AbrirRelatorio("Produto Sem Giro");
            Ambiente.Tocar("BUSCAR PRODUTOS");
            Ambiente.Digitar("Filtro", "ADITIVO");

            // Cancelar a busca deixa o texto nulo.
            Ambiente.Digitar("Filtro", null);

            // Exact comparison: both items are back, in the original order and numbering, with
            // nothing else in the first list.
            Assert.Equal(new[] { "1 | ADITIVO RADIADOR 1L", "2 | CHOCOLATE BARRA 90G" }, Linhas());
        }

        [Fact]
        public void ProjecaoDeVendaMostraOCombustivelNoPeriodoDoFiltro()
        {
            AbrirRelatorio("Projeção de Venda");
            // Start and end pickers are both set to the same day twenty days back, so the period
            // is a single day.
            Datas(DateTime.Today.AddDays(-20), DateTime.Today.AddDays(-20));

            Ambiente.Tocar("ETANOL");

            var tela = Aparelho.Tela();
            // The page type name appears in the screen text, which is how the test confirms the
            // result page was pushed.
            Assert.Contains("ProjecaoVendaResultadoPage", tela);
            Assert.Contains("ETANOL", tela);
            Assert.Contains(DateTime.Today.AddDays(-20).ToString("dd/MM/yyyy"), tela);
            // Um dia com 30 L e R$ 116,70: média e período iguais.
            Assert.Contains("30,000", tela);
            Assert.Contains("116,70", tela);
        }

        [Fact]
        public void RankingDeFrentistasOrdenaPorLitrosComAParticipacao()
        {
            AbrirRelatorio("Ranking de Frentistas");

            Ambiente.Tocar("Buscar Ranking");
            Assert.Equal("Selecione ao menos um combustível antes de continuar.", Ambiente.UltimoAlerta);

            Ambiente.Tocar("chave TODOS");
            Ambiente.Tocar("Buscar Ranking");

            // Hoje: CARLOS 40 + 100 L, ANA 30 L (os abastecimentos do gerenciador ficam de fora).
            var linhas = Linhas();
            // Worked number: CARLOS has 140 L of 170 L in total, 140 / 170 = 82,35%, and ANA 30 /
            // 170 = 17,65%; rows are ordered by litres, largest first.
            Assert.Equal(2, linhas.Count);
            Assert.StartsWith("CARLOS SOUZA", linhas[0]);
            Assert.Contains("140,000", linhas[0]);
            Assert.Contains("82,35%", linhas[0]);
            Assert.StartsWith("ANA PEREIRA", linhas[1]);
            Assert.Contains("17,65%", linhas[1]);
        }

        [Fact]
        public void VendasDeMercadoriaAgrupaPorSubGrupoEAbreAsVendasDoGrupo()
        {
            AbrirRelatorio("Vendas de Mercadoria");

            // Searching before any sub-group is chosen only alerts and stays on the filter.
            Ambiente.Tocar("BUSCAR VENDAS");
            Assert.Equal("Selecione um ou mais sub-grupos antes de continuar.", Ambiente.UltimoAlerta);

            Ambiente.Tocar("GRUPO");
            Ambiente.Tocar("CONVENIENCIA");
            Ambiente.Tocar("SUB-GRUPO");
            Ambiente.Tocar("chave TODOS");
            Ambiente.Tocar("SELECIONAR");
            Assert.Contains("SUB-GRUPO | BEBIDAS, ALIMENTOS", Aparelho.Tela());
            Ambiente.Tocar("BUSCAR VENDAS");

            var tela = Aparelho.Tela();
            // Profit percentage is over cost, not over sales: 21,00 − 11,30 = 9,70 of cost, and
            // 11,30 / 9,70 = 116,49%. The footer totals are 21 + 15 = 36,00 of sales and 20,30 of
            // profit.
            Assert.Contains("BEBIDAS | QUANTIDADE: 5,000 | TOTAL: R$ 21,00 | LUCRO: R$11,30 | LUCRO: 116,49%", tela);
            Assert.Contains("ALIMENTOS | QUANTIDADE: 2,000 | TOTAL: R$ 15,00", tela);
            Assert.Contains("R$ 36,00", tela);
            Assert.Contains("R$ 20,30", tela);

            // Tapping a group row opens its products; participation is by quantity within the
            // group: 2 of 5 = 40%, 3 of 5 = 60%.
            Ambiente.Tocar("BEBIDAS");

            tela = Aparelho.Tela();
            Assert.Contains("REFRIGERANTE LATA 350ML | QUANTIDADE: 2,000", tela);
            Assert.Contains("PARTICIPAÇÃO: 40,00%", tela);
            Assert.Contains("AGUA MINERAL 500ML | QUANTIDADE: 3,000", tela);
            Assert.Contains("PARTICIPAÇÃO: 60,00%", tela);
        }

        [Fact]
        public void VendasEmTempoRealSeparaRetaguardaEGerenciador()
        {
            AbrirRelatorio("Vendas em Tempo Real");

            Ambiente.Tocar("chave TODOS");
            Ambiente.Tocar("BUSCAR VENDAS");

            var tela = Aparelho.Tela();
            var retaguarda = Trecho(tela, "RETAGUARDA", "GERENCIADOR");
            Assert.Contains("ETANOL | 30,000 | 116,70", retaguarda);
            Assert.Contains("985,30", retaguarda);
            var gerenciador = Trecho(tela, "GERENCIADOR", "TOTAL GERAL");
            Assert.Contains("GASOLINA COMUM | 25,000 | 149,75", gerenciador);
            Assert.Contains("527,15", gerenciador);
            // The grand total is the sum of both sections: 985,30 + 527,15 = 1.512,45.
            Assert.Contains("1.512,45", Trecho(tela, "TOTAL GERAL", null));
        }

        [Fact]
        public void VendaPorFinalizadoraJuntaOTrocoAoDinheiroEAbreODetalhe()
        {
            AbrirRelatorio("Venda por Finalizadora");

            // Rows come sorted by value, highest first. The footer total is 629 + 485 + 480 =
            // 1.594,00, with DINHEIRO at 485 where its positive entries alone come to 520.
            Ambiente.Tocar("BUSCAR VENDAS");

            var linhas = Linhas();
            Assert.Equal(new[] { "PRAZO | R$ 629,00", "DINHEIRO | R$ 485,00", "CARTÃO | R$ 480,00" }, linhas);
            Assert.Contains("R$ 1.594,00", Aparelho.Tela());

            Ambiente.Tocar("DINHEIRO");

            var tela = Aparelho.Tela();
            Assert.Contains("VendaPorFinalizadoraDetalhesPage", tela);
            // 485 sobre a soma dos positivos (520 + 480 + 629).
            Assert.Contains("PERCENTUAL | 29,77%", tela);
            Assert.Contains("TOTAL | R$ 485,00", tela);
        }

        [Fact]
        public void VendaDeCombustivelAbrePorFinalizadoraOuPorFrentista()
        {
            AbrirRelatorio("Venda de Combustível");

            Ambiente.Tocar("BUSCAR VENDAS");

            // Fuels are ordered by value and the footer sums them: 629,00 + 239,60 + 116,70 =
            // 985,30.
            Assert.Equal(new[] { "DIESEL S10 | 100,000 LTs | R$ 629,00", "GASOLINA COMUM | 40,000 LTs | R$ 239,60", "ETANOL | 30,000 LTs | R$ 116,70" }, Linhas());
            Assert.Contains("R$ 985,30", Aparelho.Tela());

            // With the default grouping, tapping a fuel opens its breakdown by payment method.
            Ambiente.Tocar("DIESEL S10");
            Assert.Contains("VendaDeCombustivelFinalizadoraResultadoPage", Aparelho.Tela());
            Assert.Equal(new[] { "VENDA À PRAZO | 100,000 LTs | R$ 629,00" }, Linhas());

            // Goes back to the fuel list and switches the first picker to FUNCIONÁRIO, so the next
            // tap opens the breakdown by attendant instead.
            Aparelho.Voltar();
            Aparelho.AguardarOcioso();
            Escolher(1, "FUNCIONÁRIO");
            Ambiente.Tocar("GASOLINA COMUM");

            var linha = Assert.Single(Linhas());
            Assert.Contains("CARLOS SOUZA", linha);

            // Tapping an attendant opens the detail page, which carries that attendant's gasoline
            // value.
            Ambiente.Tocar("CARLOS SOUZA");

            Assert.Contains("VendaDeCombustivelFrentistaDetalhesResultadoPage", Aparelho.Tela());
            Assert.Contains("239,60", Aparelho.Tela());
        }

        #endregion

        #region Regras e erros

        [Fact]
        public void LimparDeixaOFiltroSemEmpresaEComAsDatasDeHoje()
        {
            // Logs in once and reopens each report from the Relatórios list in turn; Voltar plus
            // AguardarOcioso at the end of each pass bring that list back before the next tap.
            Ambiente.Ligar(Ambiente.CnpjCentral);
            Ambiente.Entrar("admin", "1234");
            AbrirDoMenu(null);
            foreach (var (relatorio, buscar) in new[]
            {
                ("Produto Sem Giro", "BUSCAR PRODUTOS"), ("Ranking de Frentistas", "Buscar Ranking"), ("Vendas de Mercadoria", "BUSCAR VENDAS"),
                ("Vendas em Tempo Real", "BUSCAR VENDAS"), ("Venda por Finalizadora", "BUSCAR VENDAS"), ("Venda de Combustível", "BUSCAR VENDAS"),
            })
            {
                Ambiente.Tocar(relatorio);
                // Every DatePicker on the filter page is moved nine days back, so a reset to today
                // can be observed.
                var datas = Controles<DatePicker>();
                foreach (var data in datas)
                    Aparelho.Executar(() => data.Date = DateTime.Today.AddDays(-9));

                // limparTodos must set the company to NENHUM and put all dates back to today; a
                // search afterwards yields the no-company alert.
                Ambiente.Tocar("limparTodos");

                Assert.Contains("EMPRESA | NENHUM", Aparelho.Tela());
                Assert.All(datas, data => Assert.Equal(DateTime.Today, Aparelho.Executar(() => data.Date)));
                Ambiente.Tocar(buscar);
                // The failure message names the report, so a failing pass shows which screen
                // broke.
                Assert.True(SemEmpresa == Ambiente.UltimoAlerta, relatorio + ": " + Ambiente.UltimoAlerta);
                Aparelho.Voltar();
                Aparelho.AguardarOcioso();
            }
        }

        [Fact]
        public void PeriodoSemVendasDizQueNaoHaDados()
        {
            Ambiente.Ligar(Ambiente.CnpjCentral);
            Ambiente.Entrar("admin", "1234");
            // Ten days back is a day with no sales for any of these four reports, so each search
            // alerts instead of navigating.
            var dia = DateTime.Today.AddDays(-10);
            AbrirDoMenu(null);
            foreach (var (relatorio, buscar) in new[]
            {
                ("Projeção de Venda", "DIESEL S10"), ("Ranking de Frentistas", "Buscar Ranking"), ("Venda por Finalizadora", "BUSCAR VENDAS"),
                ("Venda de Combustível", "BUSCAR VENDAS"),
            })
            {
                Ambiente.Tocar(relatorio);
                Datas(dia, dia);
                // Without the switch, Ranking would stop at the missing-fuel alert instead of the
                // no-data one.
                if (relatorio.StartsWith("Ranking"))
                    Ambiente.Tocar("chave TODOS");

                Ambiente.Tocar(buscar);

                Assert.True(SemDados == Ambiente.UltimoAlerta, relatorio + ": " + Ambiente.UltimoAlerta);
                // Result page types end in ResultadoPage, so this checks that the filter page is
                // still on top.
                Assert.DoesNotContain("Resultado", Ambiente.Topo().GetType().Name);
                Aparelho.Voltar();
                Aparelho.AguardarOcioso();
            }
        }

        [Fact]
        public void ProdutoSemGiroPedeDiasAcimaDeZeroEOsDiasMudamOResultado()
        {
            AbrirRelatorio("Produto Sem Giro");

            // Field 1 is the day count; zero is rejected and the filter page stays on top.
            Ambiente.Digitar("1", "0");
            Ambiente.Tocar("BUSCAR PRODUTOS");
            Assert.Equal("Informe um valor maior que 0. (Zero)", Ambiente.UltimoAlerta);
            Assert.Contains("ProdutoSemGiroFiltroPage", Aparelho.Tela());

            // O aditivo vendeu há 40 dias: com 60 dias sai da lista.
            Ambiente.Digitar("1", "60");
            Ambiente.Tocar("BUSCAR PRODUTOS");
            Assert.Equal(new[] { "1 | CHOCOLATE BARRA 90G" }, Linhas());
        }

        [Fact]
        public void TempoRealSoComGerenciadorMostraALinhaSemVendasNaRetaguarda()
        {
            AbrirRelatorio("Vendas em Tempo Real");
            // Holds the lock on Dados while flagging every fuel sale as Gerenciador, the same lock
            // the other tests take when they touch it.
            lock (Ambiente.Servidor.Dados)
            {
                foreach (var venda in Ambiente.Servidor.Dados["vendasCombustivel"].Cast<JObject>())
                    venda["Gerenciador"] = true;
            }

            // Only ETANOL is switched on; with no retaguarda sales that section shows a
            // placeholder row of zeros, and the gerenciador section holds only etanol.
            Ambiente.Tocar("chave ETANOL");
            Ambiente.Tocar("BUSCAR VENDAS");

            var tela = Aparelho.Tela();
            Assert.Contains("NÃO EXISTEM VENDAS | 0,000 | 0,00", Trecho(tela, "RETAGUARDA", "GERENCIADOR"));
            var gerenciador = Trecho(tela, "GERENCIADOR", "TOTAL GERAL");
            Assert.Contains("ETANOL | 30,000 | 116,70", gerenciador);
            Assert.DoesNotContain("GASOLINA", gerenciador);
        }

        [Fact]
        public void VendasDeMercadoriaSemGrupoJuntaCombustivelEProdutosNaParticipacao()
        {
            AbrirRelatorio("Vendas de Mercadoria");
            // No group is chosen, only all sub-groups, so fuel rows are listed beside the product
            // sub-groups.
            Ambiente.Tocar("SUB-GRUPO");
            Ambiente.Tocar("chave TODOS");
            Ambiente.Tocar("SELECIONAR");

            Ambiente.Tocar("BUSCAR VENDAS");

            // Hoje: 170 L de combustível e 8 unidades de produtos; a participação é sobre os 178.
            var tela = Aparelho.Tela();
            // Profit percentage over cost: 629 − 69 = 560 and 69 / 560 = 12,32%. The total
            // 1.063,30 is 985,30 of fuel plus 78,00 of products (42 + 36).
            Assert.Contains("DIESEL S10 | LITROS: 100,000 | TOTAL: R$ 629,00 | LUCRO: R$69,00 | LUCRO: 12,32%", tela);
            Assert.Contains("OLEOS E ADITIVOS | QUANTIDADE: 1,000 | TOTAL: R$ 42,00", tela);
            Assert.Contains("R$ 1.063,30", tela);

            // Diesel's participation is 100 / 178 = 56,18%.
            Ambiente.Tocar("DIESEL S10");
            Assert.Contains("PARTICIPAÇÃO: 56,18%", Aparelho.Tela());
        }

        #endregion

        #region Auxiliares

        /// <summary>Liga, entra como admin na empresa central e abre o filtro do relatório.</summary>
        private static void AbrirRelatorio(string relatorio)
        {
            Ambiente.Ligar(Ambiente.CnpjCentral);
            Ambiente.Entrar("admin", "1234");
            AbrirDoMenu(relatorio);
        }

        /// <summary>Menu, Relatórios e (se dado) o relatório.</summary>
        private static void AbrirDoMenu(string relatorio)
        {
            Ambiente.PeloMenu("Relatórios");
            // A null report stops at the Relatórios list, which the loop tests use to open several
            // reports in one session.
            if (relatorio != null)
                Ambiente.Tocar(relatorio);
        }

        /// <summary>O dedo escolhe o dia em cada seletor de data da tela (início e término).</summary>
        private static void Datas(params DateTime[] dias)
        {
            // Picker indices are 1-based and follow the order of dias, start first and then end; a
            // single idle wait follows all the picks.
            for (int i = 0; i < dias.Length; i++)
            {
                Aparelho.Datar(i + 1, dias[i]);
            }
            Aparelho.AguardarOcioso();
        }

        /// <summary>O dedo escolhe no seletor (1 = o primeiro da tela) o item que contém o texto.</summary>
        private static void Escolher(int seletor, string texto)
        {
            // Waits for the device to go idle so the next screen read sees the selection's effect.
            Aparelho.Selecionar(seletor, texto);
            Aparelho.AguardarOcioso();
        }

        /// <summary>
        /// Collects every element of type T under the top page, depth first through LogicalChildren
        /// in tree order. The walk runs inside Aparelho.Executar, and callers also read or set the
        /// returned controls through Executar.
        /// </summary>
        private static List<T> Controles<T>() where T : Element => Aparelho.Executar(() =>
        {
            var achados = new List<T>();
            void Percorrer(Element elemento)
            {
                if (elemento is T alvo)
                    achados.Add(alvo);
                foreach (var filho in ((IElementController)elemento).LogicalChildren)
                    Percorrer(filho);
            }
            Percorrer(Ambiente.Topo());
            return achados;
        });

        /// <summary>As linhas da primeira lista da tela.</summary>
        private static List<string> Linhas() =>
            Aparelho.Tela().Split('\n').SkipWhile(l => l.Trim() != "[Lista]").Skip(1).TakeWhile(l => l.TrimStart().StartsWith("- "))
                .Select(l => l.Trim().Substring(2)).ToList();

        private static string Trecho(string tela, string de, string ate)
        {
            // Headings are matched as a new line indented by two spaces, so text that merely
            // contains the word is skipped. The end search starts after the start heading, and a
            // null or missing end heading runs to the end of the screen. A missing start heading
            // gives −1 and Substring throws, failing the test.
            int inicio = tela.IndexOf("\n  " + de, StringComparison.Ordinal);
            int fim = ate == null ? tela.Length : tela.IndexOf("\n  " + ate, inicio + 1, StringComparison.Ordinal);
            return tela.Substring(inicio, (fim < 0 ? tela.Length : fim) - inicio);
        }

        #endregion
    }
}
