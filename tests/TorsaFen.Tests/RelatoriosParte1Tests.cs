/*
 * Report tests. Each test logs in as admin on company 1 with AbrirRelatorio, opens a report from
 * Relatórios, and sets its filters through date pickers, switches and taps. It then reads the
 * result from the screen text, the last list and the charts. The helpers search the page tree
 * returned by Elementos, which also goes into ListView cells. Any access to these elements runs
 * inside Aparelho.Executar, followed by Aparelho.AguardarOcioso so the screen has settled before
 * it is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microcharts.Forms;
using TorsaFen.Dispositivo;
using TorsaFen.Meta.View.Relatorios.Turno;
using Xamarin.Forms;
using Xunit;

namespace TorsaFen.Tests
{
    /// <summary>
    /// Trabalhos 28 a 34: relatórios abertos pela tela Relatórios, com filtros, seletores e
    /// telas de resultado, contra o servidor substituto.
    /// </summary>
    public class RelatoriosParte1Tests
    {
        /// <summary>
        /// The date is read once when the class is initialized, and every period and due date in
        /// these tests is counted from it.
        /// </summary>
        private static readonly DateTime Hoje = DateTime.Today;

        [Fact]
        public void ConferenciaDeTurnoDeDoisTurnosSomaMovimentosEFinalizadoras()
        {
            AbrirRelatorio("Conferência de Turno");
            // The period runs from four days back to yesterday. CARLOS SOUZA's shift falls inside
            // it and ANA PEREIRA's does not.
            Periodo(Hoje.AddDays(-4), Hoje.AddDays(-1));
            Ambiente.Tocar("BUSCAR TURNOS");

            Assert.Contains("CARLOS SOUZA", Aparelho.Tela());
            Assert.DoesNotContain("ANA PEREIRA", Aparelho.Tela());
            // Two shifts are switched on, so the totals cover both shifts together.
            Chave("CARLOS SOUZA");
            Chave("PEDRO LIMA");
            Ambiente.Tocar("CARREGAR RELATÓRIO");

            var tela = Aparelho.Tela();
            Assert.IsType<ConferenciaTurnoResultadoPage>(Ambiente.Topo());
            Assert.Contains("VENDAS | [Lista] | - COMBUSTIVEIS | R$ 899,95 | - CONVENIENCIA | R$ 102,00 | TOTAL | R$ 1.001,95", tela);
            Assert.Contains("SANGRIAS | [Lista] | - SANGRIA | R$ 200,00 | TOTAL | R$ 200,00", tela);
            // The cash difference is the system value minus the informed value: 401,55 − 399,55 =
            // 2,00.
            Assert.Contains("DINHEIRO | [Lista] | - DINHEIRO | R$ 401,55 | SISTEMA | R$ 401,55 | INFORMADO | R$ 399,55 | DIFERENÇA | R$ 2,00", tela);
            Assert.Contains("TOTAL GERAL\n  R$ 2.432,90", tela);
            Assert.Contains("TOTAL SISTEMA\n  R$ 2.232,95", tela);
            Assert.Contains("TOTAL INFORMADO\n  R$ 2.223,15", tela);
            // FALTANDO is TOTAL SISTEMA minus TOTAL INFORMADO: 2.232,95 − 2.223,15 = 9,80.
            Assert.Contains("FALTANDO\n  R$ 9,80", tela);
        }

        [Fact]
        public void ContasAPagarEReceberAgrupaPorTipoEParceiroAteOsTitulos()
        {
            AbrirRelatorio("Contas a Pagar e Receber");
            Ambiente.Tocar("BUSCAR CONTAS");

            Assert.Contains("A RECEBER | R$779,00", Aparelho.Tela());
            Assert.Contains("A PAGAR | R$12.875,00", Aparelho.Tela());
            // The single chart has one entry per title type, each labeled with its share: 779 /
            // (779 + 12.875) ≈ 5,71%.
            Assert.Equal(new[] { "5,71%", "94,29%" }, Graficos().Single().Entries.Select(e => e.ValueLabel));

            // The first tap opens the receivables grouped by partner. Tapping a partner then lists
            // its titles, with number and due date.
            Ambiente.Tocar("A RECEBER");
            Assert.Contains("CONTAS A RECEBER", Aparelho.Tela());
            Assert.Contains("TRANSPORTADORA ALFA LTDA | R$629,00", Aparelho.Tela());
            Assert.Contains("JOAO DA SILVA | R$150,00", Aparelho.Tela());

            Ambiente.Tocar("JOAO DA SILVA");
            var tela = Aparelho.Tela();
            Assert.Contains("CONTAS À A RECEBER", tela);
            Assert.Contains("JOAO DA SILVA | R$150,00 | 000118 | " + Hoje.ToString("dd/MM/yyyy"), tela);
        }

        [Fact]
        public void CurvaABCParceiroDoPeriodoDaAsFaixas()
        {
            AbrirRelatorio("Curva ABC Parceiro");
            Periodo(Hoje.AddDays(-4), Hoje);
            Ambiente.Tocar("BUSCAR VENDAS");

            Assert.Contains("- JOAO DA SILVA | 1.890,00 | A", Aparelho.Tela());
            Assert.Contains("- TRANSPORTADORA ALFA LTDA | 754,80 | B", Aparelho.Tela());
        }

        [Fact]
        public void CurvaABCProdutoPorTotalDaAsFaixasABC()
        {
            AbrirRelatorio("Curva ABC Produto");
            Ambiente.Tocar("BUSCAR VENDAS");

            var linhas = LinhasDaLista();
            // With the default ordering by total, the rows come in falling order of value. Only
            // the first four bands are checked, out of seven rows.
            Assert.Equal("DIESEL S10 | 100,000 | 629,00 | A", linhas[0]);
            Assert.Equal("GASOLINA COMUM | 40,000 | 239,60 | B", linhas[1]);
            Assert.Equal("ETANOL | 30,000 | 116,70 | B", linhas[2]);
            Assert.Equal("OLEO MOTOR 5W30 1L | 1,000 | 42,00 | C", linhas[3]);
            Assert.Equal(7, linhas.Count);
        }

        [Fact]
        public void EstoqueDeCombustivelMostraOsTanquesEOsDiasDeEstoque()
        {
            AbrirRelatorio("Estoque de Combustível");
            Ambiente.Tocar("GASOLINA COMUM");

            var tela = Aparelho.Tela();
            Assert.Contains("TANQUE 01 | COMBUSTÍVEL | GASOLINA COMUM | ESTOQUE ATUAL | 8.500,000 | CAPACIDADE | 15.000,000", tela);
            Assert.Contains("TANQUE 02 | COMBUSTÍVEL | GASOLINA COMUM | ESTOQUE ATUAL | 4.200,000 | CAPACIDADE | 10.000,000", tela);
            // The charts show stock as a percentage of capacity: 8.500 / 15.000 ≈ 56,67 for tank
            // 01 and 4.200 / 10.000 = 42 for tank 02. Together they give the 12.700,000 total.
            Assert.Equal(new[] { 56.67f, 42f }, Graficos().Select(g => g.Entries.Single().Value));
            Assert.Contains("TOTAL ESTOQUE\n  12.700,000", tela);

            // Litros de gasolina vendidos no mês (fora do gerenciador): 40 hoje, 35 ontem, 50 há 4 dias, 45 há 20 dias.
            var litros = new Dictionary<int, decimal> { [0] = 40, [-1] = 35, [-4] = 50, [-20] = 45 }
                .Where(v => Hoje.AddDays(v.Key).Month == Hoje.Month).Sum(v => v.Value);
            // The month's litres are divided by today's day number. In the day-3 example this
            // gives 75 / 3 = 25 litres per day.
            var porDia = litros / Hoje.Day;
            Assert.Contains("TOTAL DE LITROS / MÊS\n  " + litros.ToString("N3"), tela);
            Assert.Contains("MÉDIA LITROS / DIA\n  " + porDia.ToString("N3"), tela);
            // Convert.ToInt32 rounds to the nearest whole number, with ties going to the even
            // number. In the day-3 example, 12.700 / 25 gives 508 days.
            Assert.Contains("O ESTOQUE ACABA EM APROX. " + Convert.ToInt32(12700m / porDia) + " DIAS", tela);
        }

        [Fact]
        public void InformacoesDeMercadoriaDoSubGrupoAteAsNotasDeCompra()
        {
            AbrirRelatorio("Informações de Mercadoria");
            Ambiente.Tocar("GRUPO");
            Ambiente.Tocar("CONVENIENCIA");
            Ambiente.Tocar("SUB-GRUPO");
            Chave("BEBIDAS");
            // The sub-group picker keeps its choice only after SELECIONAR, and the filter line
            // then shows BEBIDAS.
            Ambiente.Tocar("SELECIONAR");
            Assert.Contains("SUB-GRUPO | BEBIDAS", Aparelho.Tela());
            Ambiente.Tocar("BUSCAR MERCADORIAS");

            Assert.Contains("REFRIGERANTE LATA 350ML | GRUPO | CONVENIENCIA | SUB-GRUPO | BEBIDAS", Aparelho.Tela());
            Assert.Contains("AGUA MINERAL 500ML", Aparelho.Tela());
            Assert.DoesNotContain("SALGADO ASSADO", Aparelho.Tela());

            Ambiente.Tocar("REFRIGERANTE");
            Assert.Contains("PREÇO DE CUSTO | 3,200", Aparelho.Tela());
            // Tapping the cost price opens the purchase notes for the product. They are checked in
            // list order.
            Ambiente.Tocar("PREÇO DE CUSTO");

            var notas = LinhasDaLista();
            Assert.Equal(2, notas.Count);
            Assert.Contains("Número da Nota | 7781 | Quantidade | 120,000 | Preço de Custo | 3,20 | Preço de Compra | 3,10", notas[0]);
            Assert.Contains("Número da Nota | 7702", notas[1]);
        }

        [Fact]
        public void BuscaDeMercadoriasCanceladaMostraTodasDeNovo()
        {
            AbrirRelatorio("Informações de Mercadoria");
            Ambiente.Tocar("GRUPO");
            Ambiente.Tocar("CONVENIENCIA");
            Ambiente.Tocar("SUB-GRUPO");
            Chave("BEBIDAS");
            Ambiente.Tocar("SELECIONAR");
            Ambiente.Tocar("BUSCAR MERCADORIAS");
            // Typing AGUA into the Filtro field narrows the two BEBIDAS products to one.
            Ambiente.Digitar("Filtro", "AGUA");
            Assert.Single(LinhasDaLista());

            // Cancelar a busca deixa o texto nulo.
            Ambiente.Digitar("Filtro", null);

            // A null search text must bring back both products.
            Assert.Equal(2, LinhasDaLista().Count);
        }

        [Fact]
        public void ParceiroSemMovimentacaoConformeOsDiasInformados()
        {
            AbrirRelatorio("Parceiro Sem Movimentação");
            Ambiente.Tocar("BUSCAR PARCEIROS");

            // The default number of days lists two partners. After Voltar, the field "1" is set to
            // 90, which leaves only one.
            Assert.Equal(new[] { "1 | MARIA OLIVEIRA ME", "2 | POSTO AMIGO EIRELI" }, LinhasDaLista());
            Assert.Contains("TOTAL:\n  2", Aparelho.Tela());

            Aparelho.Voltar();
            Ambiente.Digitar("1", "90");
            Ambiente.Tocar("BUSCAR PARCEIROS");
            Assert.Equal(new[] { "1 | POSTO AMIGO EIRELI" }, LinhasDaLista());
        }

        /// <summary>
        /// Limpar tira a empresa e volta as datas para hoje na tela (S-08); a busca sem empresa avisa.
        /// </summary>
        [Fact]
        public void LimparTiraAEmpresaEVoltaAsDatasDaTelaParaHoje()
        {
            AbrirRelatorio(null);
            // Each pair holds a report name and whether its filter has date pickers. Only reports
            // with date pickers get a period set and the reset to today checked.
            var relatorios = new[] { ("Conferência de Turno", true), ("Contas a Pagar e Receber", true), ("Curva ABC Parceiro", true),
                ("Curva ABC Produto", true), ("Informações de Mercadoria", false), ("Parceiro Sem Movimentação", false) };
            foreach (var (relatorio, temDatas) in relatorios)
            {
                Ambiente.Tocar(relatorio);
                if (temDatas)
                    Periodo(Hoje.AddDays(-10), Hoje.AddDays(-5));

                // limparTodos must clear the company and reset every date picker to today, so the
                // next search without a company gets the warning alert.
                Ambiente.Tocar("limparTodos");
                Assert.Contains("EMPRESA | NENHUM", Aparelho.Tela());
                if (temDatas)
                    Assert.All(Datas(), d => Assert.Equal(Hoje, d.Date));

                Ambiente.Tocar("BUSCAR");
                Assert.Equal("Selecione uma empresa antes de continuar.", Ambiente.UltimoAlerta);
                // Going back and waiting for idle returns to the Relatórios page before the next
                // report in the loop.
                Aparelho.Voltar();
                Aparelho.AguardarOcioso();
            }
        }

        [Fact]
        public void PeriodoSemLinhasAvisaQueNaoHaDados()
        {
            AbrirRelatorio(null);
            // A date one year back is used as a period expected to hold no rows, for each report
            // listed.
            var semDados = Hoje.AddYears(-1);
            var relatorios = new[] { ("Contas a Pagar e Receber", "Não existe dados para filtro informado."),
                ("Curva ABC Parceiro", "Não há vendas registradas no período informado."), ("Curva ABC Produto", "Não existe dados para filtro informado.") };
            foreach (var (relatorio, aviso) in relatorios)
            {
                Ambiente.Tocar(relatorio);
                Periodo(semDados, semDados);
                Ambiente.Tocar("BUSCAR");
                Assert.Equal(aviso, Ambiente.UltimoAlerta);
                Aparelho.Voltar();
                Aparelho.AguardarOcioso();
            }

            // Conferência: nenhum turno no período, e nenhum marcado vai como lista vazia.
            Ambiente.Tocar("Conferência de Turno");
            Periodo(semDados, semDados);
            Ambiente.Tocar("BUSCAR TURNOS");
            // CARLOS SOUZA and the other shifts are out of range here, so no switch is on, and
            // loading must still give the no-data alert.
            Ambiente.Tocar("CARREGAR RELATÓRIO");
            Assert.Equal("Não existe dados para o turno selecionado.", Ambiente.UltimoAlerta);
            Aparelho.Voltar();
            Aparelho.AguardarOcioso();

            // Parceiro sem movimentação: dias demais para qualquer parceiro.
            Ambiente.Tocar("Parceiro Sem Movimentação");
            // A 200-day threshold is too high for any partner, so the search finds nothing.
            Ambiente.Digitar("1", "200");
            Ambiente.Tocar("BUSCAR PARCEIROS");
            Assert.Equal("Não existe dados para filtro informado.", Ambiente.UltimoAlerta);
        }

        [Fact]
        public void ContasFiltramPorParceiroEscolhidoEPorTipoDeTitulo()
        {
            AbrirRelatorio("Contas a Pagar e Receber");
            Ambiente.Tocar("PARCEIROS");
            Chave("JOAO DA SILVA");
            Ambiente.Tocar("SELECIONAR");
            Ambiente.Tocar("BUSCAR CONTAS");

            // With only JOAO DA SILVA chosen, only his receivable of 150,00 remains, and no
            // payable row.
            Assert.Equal(new[] { "A RECEBER | R$150,00" }, LinhasDaLista());

            // Sem filtro de parceiro, o tipo de título refaz os totais da tela de parceiros.
            Aparelho.Voltar();
            Aparelho.Voltar();
            Ambiente.Tocar("Contas a Pagar e Receber");
            Ambiente.Tocar("BUSCAR CONTAS");
            Ambiente.Tocar("A RECEBER");
            Ambiente.Tocar("TIPO TÍTULO");
            Chave("CHEQUE RECEBIDO");
            // The title-type choice recalculates the partner list and the TOTAL line, which drops
            // to 150,00.
            Ambiente.Tocar("SELECIONAR");

            Assert.Equal(new[] { "JOAO DA SILVA | R$150,00" }, LinhasDaLista());
            Assert.Contains("TIPO TÍTULO | CHEQUE RECEBIDO", Aparelho.Tela());
            Assert.Contains("TOTAL\n  R$150,00", Aparelho.Tela());
        }

        [Fact]
        public void TodosEDepoisUmDesmarcadoDeixaOsOutrosMarcados()
        {
            AbrirRelatorio("Contas a Pagar e Receber");
            Ambiente.Tocar("PARCEIROS");
            Chave("TODOS");
            Chave("JOAO DA SILVA");
            var marcados = new[] { "DISTRIBUIDORA PETRO SUL S/A | [Chave] ligada", "JOAO DA SILVA | [Chave] desligada",
                "MARIA OLIVEIRA ME | [Chave] ligada", "TRANSPORTADORA ALFA LTDA | [Chave] ligada" };
            Assert.Equal(marcados, LinhasDaLista());
            Assert.Contains("TODOS\n  [Chave] desligada", Aparelho.Tela());

            // Reaberto, o seletor mostra os mesmos três; a busca deixa de fora os títulos de JOAO.
            Ambiente.Tocar("SELECIONAR");
            Ambiente.Tocar("PARCEIROS");
            Assert.Equal(marcados, LinhasDaLista());
            Ambiente.Tocar("SELECIONAR");
            Ambiente.Tocar("BUSCAR CONTAS");
            // JOAO's 150,00 is left out of the receivables: 779,00 − 150,00 = 629,00. The payables
            // are unchanged.
            Assert.Equal(new[] { "A RECEBER | R$629,00", "A PAGAR | R$12.875,00" }, LinhasDaLista());

            Ambiente.Tocar("A RECEBER");
            Ambiente.Tocar("TIPO TÍTULO");
            Chave("TODOS");
            Chave("CARTÃO");
            Assert.Contains("TODOS\n  [Chave] desligada", Aparelho.Tela());
            Assert.Contains("CARTÃO | [Chave] desligada", LinhasDaLista());
            Assert.Equal(8, LinhasDaLista().Count(l => l.EndsWith("[Chave] ligada")));
        }

        [Fact]
        public void CurvaABCProdutoPorQuantidadeMudaAsFaixas()
        {
            AbrirRelatorio("Curva ABC Produto");
            // The order picker is set directly inside Executar. Single throws unless the page has
            // exactly one Picker.
            Aparelho.Executar(() => Elementos(Ambiente.Topo()).OfType<Picker>().Single().SelectedItem = "QUANTIDADE");
            Ambiente.Tocar("BUSCAR VENDAS");

            var linhas = LinhasDaLista();
            // Ordered by quantity, GASOLINA COMUM moves into band A. Row 0 is not checked.
            Assert.Equal("GASOLINA COMUM | 40,000 | 239,60 | A", linhas[1]);
            Assert.Equal("ETANOL | 30,000 | 116,70 | B", linhas[2]);
            Assert.Equal("AGUA MINERAL 500ML | 3,000 | 9,00 | C", linhas[3]);
        }

        #region Ajudantes

        /// <summary>Entra como admin na empresa 1, abre Relatórios pelo menu e, se dado, o relatório.</summary>
        private static void AbrirRelatorio(string relatorio)
        {
            Ambiente.Ligar(Ambiente.CnpjCentral);
            Ambiente.Entrar("admin", "1234");
            Ambiente.PeloMenu("Relatórios");
            // A null report name leaves the test on the Relatórios page, so loops can open several
            // reports in turn.
            if (relatorio != null)
                Ambiente.Tocar(relatorio);
        }

        /// <summary>O usuário escolhe as datas nos dois DatePickers do filtro.</summary>
        private static void Periodo(DateTime inicio, DateTime fim)
        {
            // The indexes 1 and 2 pick the start and end date pickers. The wait lets any reaction
            // to the new dates finish first.
            Aparelho.Datar(1, inicio);
            Aparelho.Datar(2, fim);
            Aparelho.AguardarOcioso();
        }

        private static List<DatePicker> Datas() => Aparelho.Executar(() => Elementos(Ambiente.Topo()).OfType<DatePicker>().ToList());

        /// <summary>O dedo vira a chave que está ao lado do texto.</summary>
        private static void Chave(string texto)
        {
            Aparelho.Executar(() =>
            {
                // The first Switch whose parent holds a Label with exactly this text is the one
                // toggled. First throws if no such switch is found.
                var chave = Elementos(Ambiente.Topo()).OfType<Switch>()
                    .First(s => ((IElementController)s.Parent).LogicalChildren.OfType<Label>().Any(l => l.Text == texto));
                chave.IsToggled = !chave.IsToggled;
            });
            // Toggling can start work on the screen, so the test waits for idle before anything
            // reads it again.
            Aparelho.AguardarOcioso();
        }

        private static List<Microcharts.Chart> Graficos() =>
            Aparelho.Executar(() => Elementos(Ambiente.Topo()).OfType<ChartView>().Select(c => c.Chart).ToList());

        /// <summary>As linhas da última lista da tela, como o aparelho as imprime.</summary>
        private static List<string> LinhasDaLista()
        {
            var linhas = Aparelho.Tela().Split('\n');
            // Only the last "[Lista]" marker on the screen counts. If none is found, FindLastIndex
            // returns −1 and the index lookup throws.
            var inicio = Array.FindLastIndex(linhas, l => l.Trim() == "[Lista]");
            var recuo = linhas[inicio].IndexOf('[');
            // Rows are the lines that follow and start with the marker's indent plus two spaces
            // and "- ". For a marker at column 2, "    - A" yields "A". A deeper-indented or
            // continuation line ends the list.
            return linhas.Skip(inicio + 1).TakeWhile(l => l.StartsWith(new string(' ', recuo + 2) + "- "))
                .Select(l => l.Trim().Substring(2)).ToList();
        }

        /// <summary>A página e tudo o que está nela, inclusive as células das listas.</summary>
        private static IEnumerable<Element> Elementos(Element elemento)
        {
            // The walk is depth-first and lazy, with the parent yielded before its children.
            // Callers must therefore enumerate it inside Aparelho.Executar, as each caller here
            // does.
            yield return elemento;
            IEnumerable<Element> filhos;
            if (elemento is ListView lista)
            {
                // A ListView's cells are not among its logical children, so they are read from
                // TemplatedItems by index. A ViewCell then continues into its View.
                var itens = ((ITemplatedItemsView<Cell>)lista).TemplatedItems;
                filhos = Enumerable.Range(0, itens.Count).Select(i => (Element)itens[i]);
            }
            else if (elemento is ViewCell celula)
                filhos = new Element[] { celula.View };
            else
                filhos = ((IElementController)elemento).LogicalChildren;

            // Null children are dropped. The list is copied with ToList before the recursion goes
            // into it.
            foreach (var filho in filhos.Where(f => f != null).ToList())
                foreach (var e in Elementos(filho))
                    yield return e;
        }

        #endregion
    }
}
