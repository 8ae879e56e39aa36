// Stand-in for the station's ERP server (ServicosTalleVex) and for the licence server: a small
// HttpListener server that answers every request of TorsaFen Meta (shared/PROTOCOL.md) from the
// records of dados.json, kept in memory so that writes show in the next read.
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ServicosTalleVex
{
    /// <summary>
    /// Servidor substituto. <see cref="Iniciar"/> abre o prefixo; <see cref="Dados"/> guarda os
    /// registros (uma lista por tabela, como em dados.json, com as datas já calculadas).
    /// </summary>
    public class Servidor : IDisposable
    {
        #region Atributos

        private static readonly string[] TiposMercadoria = { "PRODUTO", "COMBUSTÍVEL", "SERVIÇO", "COMPLEMENTO", "COMBO/KIT", "COMPOSTO", "BEM", "PRODUTO GRADE", "PRODUTO GRADE FILHO", "PIZZA" };

        private readonly HttpListener ouvinte = new HttpListener();

        private readonly Dictionary<string, Func<JObject, JToken>> operacoes;

        /// <summary>
        /// Os registros em memória. Leia-os travando o próprio objeto (lock) se o servidor estiver atendendo.
        /// </summary>
        public JObject Dados { get; }

        /// <summary>
        /// O prefixo ouvido, ex. http://127.0.0.1:8012/ (o ERP fica em {Prefixo}ServicosTalleVex/).
        /// </summary>
        public string Prefixo { get; }

        /// <summary>
        /// Onde escrever uma linha por requisição (null = nada).
        /// </summary>
        public TextWriter Log { get; set; }

        #endregion

        #region Início e fim

        private Servidor(string prefixo, JObject dados)
        {
            Prefixo = prefixo;
            Dados = dados;
            operacoes = new Dictionary<string, Func<JObject, JToken>>
            {
                ["1"] = TrocarPreco,
                ["3"] = Login,
                ["4"] = p => new JArray(T("empresas").Where(e => TemEmpresa(Usuario(p["IdUsuario"]), e["IdEmpresa"])).Select(e => Copia(e, "IdEmpresa", "CNPJEmpresa", "DescricaoEmpresa"))),
                ["6"] = p => new JArray(T("precos", p).Where(x => (long)x["IdCombustivel"] == (long)p["IdCombustivel"]).OrderBy(x => (long)x["IdTipoPreco"])
                    .Select(x => Novo(("IdTipoPreco", x["IdTipoPreco"]), ("DescricaoTipoPreco", DescricaoTipoPreco(x["IdTipoPreco"])), ("Preco", x["Preco"])))),
                ["7"] = p => Parceiros(p, true),
                ["9"] = ContasPagarReceber,
                ["11"] = CurvaABCParceiro,
                ["12"] = p =>
                {
                    var (ini, fim) = Periodo(p, "DataInicio", "DataTermino");
                    return new JArray(VendasMercadoria(p, ini, fim).GroupBy(v => (string)v["Descricao"])
                        .Select(g => Novo(("Mercadoria", g.Key), ("Total", g.Sum(v => (decimal)v["Valor"])), ("Quantidade", g.Sum(v => (decimal)v["Quantidade"])))));
                },
                ["13"] = EstoqueAtual,
                ["14"] = p => new JArray(T("grupos", p).Select(g => Copia(g, "Id", "Nome"))),
                ["16"] = InformacoesMercadoria,
                ["17"] = p => new JArray(T("notasEntrada", p).Where(n => (long)n["IdMercadoria"] == (long)p["IdCombustivel"]).OrderByDescending(n => Data(n["DataMovimentacao"]))),
                ["18"] = p =>
                {
                    var vendidos = VendasMercadoria(p, DateTime.Today.AddDays(-((int?)p["QuantidadeDias"] ?? 0)), DateTime.Today).Select(v => (long)v["IdMercadoria"]).ToHashSet();
                    return new JArray(Mercadorias(p).Where(m => !vendidos.Contains((long)m["Id"])).Select(m => Copia(m, "Id", "Descricao")));
                },
                ["19"] = ProjecaoVenda,
                ["20"] = RankingFrentistas,
                ["21"] = p =>
                {
                    var (ini, fim) = Periodo(p, "DataInicial", "DataFinal");
                    return new JArray(T("recebimentos", p).Where(r => Em(r["Data"], ini, fim)).GroupBy(r => (long)r["TipoTitulo"])
                        .Select(g => Novo(("TipoTitulo", g.Key), ("Total", g.Sum(r => (decimal)r["Total"])), ("Quantidade", g.Sum(r => (decimal)r["Quantidade"])))));
                },
                ["29"] = p => Parceiros(p, false),
                ["30"] = p =>
                {
                    var (ini, fim) = Periodo(p, "DataInicial", "DataFinal");
                    return new JArray(T("despesasReceitas", p).Where(r => Em(r["Data"], ini, fim)).GroupBy(r => ((long)r["Operacao"], (long)r["IdMontaGrupo"]))
                        .Select(g => Novo(("Tipo", 4), ("Operacao", g.Key.Item1), ("Descricao", g.First()["Descricao"]), ("Valor", g.Sum(r => (decimal)r["Valor"])),
                            ("IdMontaGrupo", g.Key.Item2), ("IdMontaOperacao", g.Key.Item1), ("IdTopico", g.First()["IdTopico"]))));
                },
                ["31"] = p =>
                {
                    var (ini, fim) = Periodo(p, "DataInicio", "DataTermino");
                    return new JArray(VendasMercadoria(p, ini, fim).Select(v => Novo(("IdMercadoria", v["IdMercadoria"]), ("DescricaoMercadoria", v["Descricao"]),
                        ("Quantidade", v["Quantidade"]), ("ValorLiquidoTotalFinal", v["Valor"]), ("TotalCusto", v["TotalCustoMedio"]))));
                },
                ["32"] = p =>
                {
                    var usuario = Usuario(p["IdUsuario"]);
                    if (usuario == null) return false;
                    usuario["Foto"] = p["Foto"];
                    usuario["Rotacao"] = p["Rotacao"];
                    return true;
                },
                ["OperacaoObterPerfilTalleVex"] = p => Usuario(p["IdUsuario"]) is JObject u && TemEmpresa(u, p["IdEmpresa"]) ? u["Perfil"].DeepClone() : new JArray(),
                ["OperacaoValidarPermissaoTalleVex"] = p => T("usuarios").Any(u => MesmoLogin(u, p["Login"], p["Senha"]) && TemEmpresa(u, p["IdEmpresa"])
                    && u["Perfil"].Any(a => (long)a["Acao"] == (long)p["Acao"])),
                ["OperacaoArmazenarDispositivo"] = p => GuardarDispositivo(Novo(("UserID", p["UserID"]), ("PushToken", p["PushToken"]), ("Cnpj", p["_Cnpj"])), "UserID"),
                ["OperacaoObterMensagensPendentesPorUsuario"] = p => new JArray(T("mensagens", p).Where(m => (long)m["IdUsuario"] == (long)p["IdUsuario"])),
                ["OperacaoExcluirMensagemUsuario"] = p => T("mensagens").FirstOrDefault(m => (long)m["Id"] == (long?)p["Id"]) is JObject m && Removido(m),
                ["OperacaoObterSubGrupo"] = p => new JArray(T("subgrupos", p).Where(s => ((long?)p["IdGrupo"] ?? 0) == 0 || (long)s["IdGrupo"] == (long)p["IdGrupo"]).Select(s => Copia(s, "Id", "Nome"))),
                ["OperacaoObterCombustiveisAtivosPorEmpresa"] = p => new JArray(T("tanques", p).Select(t => Combustivel(t["IdCombustivel"]) is JObject c
                    ? Novo(("Id", c["Id"]), ("IdCombustivel", c["IdCombustivel"]), ("DescricaoCombustivel", c["DescricaoCombustivel"]), ("IdEmpresaCombustivel", c["IdEmpresaCombustivel"]), ("Saldo", t["EstoqueAtual"]))
                    : null).Where(c => c != null)),
                ["OperacaoObterTodosTiposDePrecoAtivos"] = p => new JArray(T("tiposPreco", p).Select(t => Copia(t, "IdTipoPreco", "DescricaoTipoPreco"))),
                ["OperacaoAlterarInformacoesCreditoParceiroNegocio"] = AlterarCreditoParceiro,
                ["OperacaoCaixasPorEmpresa"] = p => new JArray(T("caixas", p).Select(c => Copia(c, "Id", "NumeroCaixa", "NumeroEquipamento"))),
                ["OperacaoRemoverTokenNaoUtilizado"] = p =>
                {
                    var token = T("tokens").FirstOrDefault(t => (long)t["Id"] == (long?)p["IdToken"]);
                    if (token == null) return "Token não encontrado";
                    if (token["DataHoraUtilizacao"]?.Type == JTokenType.String) return "Token já utilizado";
                    token.Remove();
                    return "";
                },
                ["OperacaoObterTokensPorUsuario"] = p =>
                {
                    var inicio = Data(p["DataInicio"])?.Date ?? DateTime.Today.AddDays(-7);
                    return new JArray(T("tokens", p).Where(t => (long)t["IdUsuario"] == (long)p["IdUsuario"] && Data(t["DataHoraCriacao"]) >= inicio)
                        .OrderByDescending(t => Data(t["DataHoraCriacao"])).Select(TokenMeta));
                },
                ["OperacaoGerarTokenPDV"] = GerarToken,
                ["OperacaoObterDadosConferenciaTurno"] = p =>
                {
                    var ids = Ids(p["Turnos"]);
                    return new JArray(T("turnos", p).Where(t => ids.Contains((long)t["IdTurno"])).Select(t => Novo(("IdTurno", t["IdTurno"]), ("Usuario", t["NomeUsuario"]),
                        ("Entrada", t["DataEntrada"]), ("Saida", t["DataSaida"]), ("IdFechamento", t["IdFechamentoTurno"]),
                        ("ListaMovimentacao", t["Movimentacoes"] ?? new JArray()), ("ListaFinalizadora", t["Finalizadoras"] ?? new JArray()))));
                },
                ["OperacaoObterTurnosPorPeriodo"] = p =>
                {
                    var (ini, fim) = Periodo(p, "DataInicio", "DataTermino");
                    return new JArray(T("turnos", p).Where(t => Em(t["DataEntrada"], ini, fim)).OrderBy(t => Data(t["DataEntrada"]))
                        .Select(t => Copia(t, "IdTurno", "IdFechamentoTurno", "NomeUsuario", "DataEntrada", "DataSaida", "IdEmpresa")));
                },
                ["OperacaoRelatorioParceiroNegocioSemMovimento"] = p =>
                {
                    var limite = DateTime.Today.AddDays(-((int?)p["QuantidadeDias"] ?? 0));
                    return new JArray(T("parceiros", p).Where(x => !(Data(x["UltimaMovimentacao"]) >= limite)).Select(x => Copia(x, "Id", "NomeRazao")));
                },
                ["OperacaoObterFaturamentoDashboard"] = FaturamentoDashboard,
                ["OperacaoObterTodosLancamentoPendenteLiberacao"] = PendenciasAprovacao,
                ["OperacaoAprovarLancamentos"] = p => DecidirLancamentos(p, "APROVADO"),
                ["OperacaoNegarLancamentos"] = p => DecidirLancamentos(p, "NEGADO"),
                ["OperacaoRelatorioVendaCombustivel"] = VendaCombustivel,
                ["OperacaoRelatorioVendaCombustivelTempoReal"] = p =>
                {
                    var (ini, fim) = Periodo(p, "DataInicial", "DataFinal");
                    var ids = Ids(p["Combustiveis"]);
                    return new JArray(Abastecimentos(p, ini, fim, true).Where(v => ids.Count == 0 || ids.Contains((long)v["IdCombustivel"]))
                        .GroupBy(v => ((long)v["IdCombustivel"], (bool?)v["Gerenciador"] ?? false))
                        .Select(g => Novo(("DescricaoCombustivel", Combustivel(g.Key.Item1)["DescricaoCombustivel"]), ("TotalVendas", g.Sum(v => (decimal)v["ValorTotalVenda"])),
                            ("TotalLitros", g.Sum(v => (decimal)v["VendaCaixaLitros"])), ("Gerenciador", g.Key.Item2))));
                },
                ["OperacaoRelatorioVendaMercadoria"] = p =>
                {
                    p["IdEmpresa"] = long.Parse(((string)p["Empresas"]).Split(',')[0].Trim());
                    var (ini, fim) = Periodo(p, "DataInicio", "DataTermino");
                    var ids = Ids(p["IdsFiltro"]);
                    var tipo = (long?)p["TipoMercadoria"];
                    return new JArray(VendasMercadoria(p, ini, fim).Where(v => (ids.Count == 0 || ids.Contains((long)v["IdSubGrupo"])) && (tipo == null || tipo == (long)v["TipoMercadoria"])));
                },
                ["OperacaoVendaMercadoriaDashboard"] = p =>
                {
                    var (ini, fim) = Periodo(p, "DataInicio", "DataTermino");
                    return new JArray(VendasMercadoria(p, ini, fim));
                },
            };
        }

        /// <summary>
        /// Lê o arquivo de dados (por padrão dados.json ao lado do assembly), calcula as datas
        /// ("@-3" = hoje − 3 dias, "@-3T14:30" com hora) e começa a ouvir o prefixo, ex. http://127.0.0.1:8012/.
        /// </summary>
        public static Servidor Iniciar(string prefixo = "http://127.0.0.1:8012/", string arquivoDados = null)
        {
            if (!prefixo.EndsWith("/")) prefixo += "/";
            var dados = (JObject)Ler(File.ReadAllText(arquivoDados ?? Path.Combine(AppContext.BaseDirectory, "dados.json")));
            foreach (var valor in dados.Descendants().OfType<JValue>().Where(v => v.Type == JTokenType.String).ToList())
            {
                var m = Regex.Match((string)valor.Value, @"^@([+-]?\d+)(?:T(\d{2}):(\d{2}))?$");
                if (m.Success)
                    valor.Value = Iso(DateTime.Today.AddDays(int.Parse(m.Groups[1].Value)).AddHours(m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : 0).AddMinutes(m.Groups[3].Success ? int.Parse(m.Groups[3].Value) : 0));
            }

            var servidor = new Servidor(prefixo, dados);
            servidor.ouvinte.Prefixes.Add(prefixo);
            servidor.ouvinte.Start();
            _ = servidor.Ouvir();
            return servidor;
        }

        /// <summary>
        /// Uma porta livre em 127.0.0.1, para iniciar o servidor nos testes.
        /// </summary>
        public static int ObterPortaLivre()
        {
            var tcp = new TcpListener(IPAddress.Loopback, 0);
            tcp.Start();
            int porta = ((IPEndPoint)tcp.LocalEndpoint).Port;
            tcp.Stop();
            return porta;
        }

        public void Dispose()
        {
            if (ouvinte.IsListening) ouvinte.Stop();
            ouvinte.Close();
        }

        #endregion

        #region Transporte

        private async Task Ouvir()
        {
            while (ouvinte.IsListening)
            {
                HttpListenerContext contexto;
                try { contexto = await ouvinte.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Atender(contexto));
            }
        }

        private void Atender(HttpListenerContext contexto)
        {
            var requisicao = contexto.Request;
            string caminho = requisicao.RawUrl, consulta = "", corpo;
            int status = 200, interrogacao = caminho.IndexOf('?');
            if (interrogacao >= 0)
            {
                consulta = caminho.Substring(interrogacao + 1);
                caminho = caminho.Substring(0, interrogacao);
            }

            try
            {
                var q = LerConsulta(consulta);
                var licenca = Regex.Match(caminho, "/protecao/statuslicense/(.+)/[0-9]+/?$", RegexOptions.IgnoreCase);
                if (licenca.Success)
                {
                    // O servidor de licenças recusa todo CNPJ (resposta fora do envelope, codificada uma vez).
                    var cnpj = Uri.UnescapeDataString(licenca.Groups[1].Value);
                    corpo = new JObject { ["BlackList"] = false, ["CNPJ"] = cnpj, ["DescriptionReset"] = null, ["ExpiredReset"] = false, ["LicenseIsValid"] = false,
                        ["Message"] = "NÃO FOI ENCONTRADA UMA LICENÇA VÁLIDA DO TALLEVEX PARA O CNPJ " + cnpj + ". ENTRE EM CONTATO COM O SUPORTE." }.ToString(Formatting.None);
                }
                else
                {
                    switch (caminho.ToLowerInvariant())
                    {
                        case "/servicostallevex/ping":
                            lock (Dados) corpo = Duplo(new JObject { ["ExisteCNPJ"] = EmpresaPeloCnpj(q.GetValueOrDefault("cnpj")) != null });
                            break;
                        case "/servicostallevex/executarjson":
                            corpo = Executar(q.GetValueOrDefault("cnpj"), null, long.Parse(q["acao"]), q.GetValueOrDefault("json"));
                            break;
                        case "/servicostallevex/executarjsonpost":
                            var envelope = Ler(new StreamReader(requisicao.InputStream, Encoding.UTF8).ReadToEnd());
                            corpo = Executar((string)envelope["Cnpj"], (string)envelope["Operacao"], (long?)envelope["Acao"] ?? 0, (string)envelope["Json"]);
                            break;
                        case "/servicostallevex/persistiu":
                            // Forma F: resposta bool codificada uma vez.
                            lock (Dados) corpo = GuardarDispositivo(Novo(("GuidDisp", q.GetValueOrDefault("guidDisp")), ("TokenDisp", q.GetValueOrDefault("tokenDisp"))), "GuidDisp").ToString(Formatting.None);
                            break;
                        default:
                            status = 404;
                            corpo = "";
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                corpo = Erro(ex.Message, null);
            }

            Log?.WriteLine($"{requisicao.HttpMethod} {requisicao.RawUrl} -> {status} {(corpo.Length > 200 ? corpo.Substring(0, 200) + "…" : corpo)}");
            var bytes = Encoding.UTF8.GetBytes(corpo);
            contexto.Response.StatusCode = status;
            contexto.Response.ContentType = "application/json; charset=utf-8";
            contexto.Response.ContentLength64 = bytes.Length;
            contexto.Response.OutputStream.Write(bytes, 0, bytes.Length);
            contexto.Response.Close();
        }

        /// <summary>
        /// Executa a Operacao (quando informada) ou a acao, e devolve o corpo da resposta.
        /// </summary>
        private string Executar(string cnpj, string operacao, long acao, string json)
        {
            var nome = operacao ?? acao.ToString(CultureInfo.InvariantCulture);
            if (!operacoes.TryGetValue(nome, out var operar))
                return Erro("A OPERAÇÃO " + nome + " NÃO ESTÁ IMPLEMENTADA NESTE SERVIDOR.", "NAOIMPLEMENTADO");

            var parametros = string.IsNullOrWhiteSpace(json) ? new JObject() : (JObject)Ler(json);
            parametros["_Cnpj"] = cnpj;
            JToken resultado;
            lock (Dados) resultado = operar(parametros) ?? JValue.CreateNull();

            // OperacaoRemoverTokenNaoUtilizado responde texto simples (codificado uma vez); o resto vai no envelope.
            return nome == "OperacaoRemoverTokenNaoUtilizado" ? resultado.ToString(Formatting.None) : Duplo(resultado);
        }

        /// <summary>
        /// O resultado como texto JSON dentro de uma string JSON (codificado duas vezes).
        /// </summary>
        private static string Duplo(JToken resultado) => JsonConvert.SerializeObject(resultado.ToString(Formatting.None));

        private static string Erro(string mensagem, string codigo) =>
            Duplo(new JObject { ["Mensagem"] = mensagem, ["StackTrace"] = null, ["CodigoErro"] = codigo });

        /// <summary>
        /// Lê a consulta sem decodificar '+' em espaço; o valor de json vai até o fim (pode conter '&amp;').
        /// </summary>
        private static Dictionary<string, string> LerConsulta(string consulta)
        {
            var valores = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var partes = consulta.Split('&');
            for (int i = 0; i < partes.Length; i++)
            {
                int igual = partes[i].IndexOf('=');
                string chave = Uri.UnescapeDataString(igual < 0 ? partes[i] : partes[i].Substring(0, igual));
                bool json = chave.Equals("json", StringComparison.OrdinalIgnoreCase);
                string parte = json ? string.Join("&", partes.Skip(i)) : partes[i];
                valores[chave] = igual < 0 ? "" : Uri.UnescapeDataString(parte.Substring(igual + 1));
                if (json) break;
            }
            return valores;
        }

        private static JToken Ler(string texto)
        {
            using var leitor = new JsonTextReader(new StringReader(texto)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Decimal };
            return JToken.ReadFrom(leitor);
        }

        #endregion

        #region Operações

        private JToken Login(JObject p)
        {
            var empresa = EmpresaPeloCnpj((string)p["_Cnpj"]);
            var usuario = T("usuarios").FirstOrDefault(u => empresa != null && MesmoLogin(u, p["Usuario"], p["Senha"]) && TemEmpresa(u, empresa["IdEmpresa"]));
            return usuario == null ? JValue.CreateNull() : Mais(Copia(usuario, "Id", "Login", "Foto", "Rotacao", "VersaoGlobal"), ("DataUltimoLogin", null));
        }

        private JToken TrocarPreco(JObject p)
        {
            var preco = T("precos", p).FirstOrDefault(x => (long)x["IdCombustivel"] == (long)p["IdCombustivel"] && (long)x["IdTipoPreco"] == (long)p["IdTipoPreco"]);
            if (preco == null) return false;
            preco["Preco"] = p["Preco"];
            return true;
        }

        private JArray Parceiros(JObject p, bool apenasAtivos) =>
            new JArray(T("parceiros", p).Where(x => !apenasAtivos || (bool?)x["Ativo"] != false).Select(x => Mais(x,
                ("DescricaoTipoPrecoPrazo", DescricaoTipoPreco(x["IdTipoPrecoPrazo"])), ("DescricaoTipoPrecoCheque", DescricaoTipoPreco(x["IdTipoPrecoCheque"])))));

        private JToken AlterarCreditoParceiro(JObject p)
        {
            var parceiro = T("parceiros", p).FirstOrDefault(x => (long)x["Id"] == (long)p["Id"]);
            if (parceiro == null) return false;
            foreach (var campo in new[] { "LimiteOnlinePrazo", "BloquearVendaPrazo", "LimiteOnlineCheque", "BloqueiaDevolvido", "Bloqueado", "Observacao", "IdTipoPrecoPrazo", "IdTipoPrecoCheque" })
                parceiro[campo] = p[campo];
            return true;
        }

        private JToken ContasPagarReceber(JObject p)
        {
            var (ini, fim) = Periodo(p, "DataInicio", "DataTermino");
            var ids = Ids(p["IdsParceiros"]);
            return new JArray(T("titulos", p).Where(t => Em(t["DataVencimento"], ini, fim) && (ids.Count == 0 || ids.Contains((long)t["IdParceiro"])))
                .OrderBy(t => Data(t["DataVencimento"])).Select(t => Mais(t, ("NomeRazao", Parceiro(t["IdParceiro"])?["NomeRazao"]))));
        }

        /// <summary>
        /// Vendas (mercadorias e combustíveis) dos clientes identificados, somadas por parceiro.
        /// </summary>
        private JToken CurvaABCParceiro(JObject p)
        {
            var (ini, fim) = Periodo(p, "DataInicio", "DataTermino");
            var vendas = T("vendasMercadoria", p).Where(v => Em(v["DataMovimentacao"], ini, fim)).Select(v => (cliente: (long?)v["IdCliente"], valor: (decimal)v["Valor"]))
                .Concat(Abastecimentos(p, ini, fim).Select(v => (cliente: (long?)v["IdCliente"], valor: (decimal)v["ValorTotalVenda"])));
            return new JArray(vendas.Where(v => v.cliente != null).GroupBy(v => v.cliente.Value)
                .Select(g => Novo(("Id", g.Key), ("NomeRazao", Parceiro(g.Key)?["NomeRazao"]), ("Total", g.Sum(v => v.valor)))));
        }

        /// <summary>
        /// Uma linha por tanque do combustível, com as vendas do mês corrente e a projeção do lucro no mês.
        /// </summary>
        private JToken EstoqueAtual(JObject p)
        {
            var combustivel = Combustivel(p["IdCombustivel"]);
            var empresa = Empresa(p["IdEmpresa"]);
            if (combustivel == null || empresa == null) return new JArray();
            var hoje = DateTime.Today;
            var mes = Abastecimentos(p, new DateTime(hoje.Year, hoje.Month, 1), hoje).Where(v => (long)v["IdCombustivel"] == (long)combustivel["Id"]).ToList();
            decimal litros = mes.Sum(v => (decimal)v["VendaCaixaLitros"]), venda = mes.Sum(v => (decimal)v["ValorTotalVenda"]);
            decimal custo = R(litros * (decimal)combustivel["PrecoCusto"]);
            return new JArray(T("tanques", p).Where(t => (long)t["IdCombustivel"] == (long)combustivel["Id"]).Select(t => Mais(t,
                ("Data", Iso(hoje)), ("DescricaoEmpresa", empresa["DescricaoEmpresa"]), ("CNPJEmpresa", empresa["CNPJEmpresa"]), ("DescricaoCombustivel", combustivel["DescricaoCombustivel"]),
                ("TotalLitros", litros), ("TotalCusto", custo), ("TotalVenda", venda), ("ProjecaoLucro", R((venda - custo) / hoje.Day * DateTime.DaysInMonth(hoje.Year, hoje.Month))))));
        }

        /// <summary>
        /// Mercadorias filtradas pelos subgrupos (IdsSubGrupos, senão IdSubGrupo), senão pelo grupo (0 = todos).
        /// </summary>
        private JToken InformacoesMercadoria(JObject p)
        {
            var ids = Ids(p["IdsSubGrupos"]);
            ids.Remove(0);
            long grupo = (long?)p["IdGrupo"] ?? 0, subGrupo = (long?)p["IdSubGrupo"] ?? 0;
            return new JArray(Mercadorias(p).Select(m => (m, s: SubGrupo(m["IdSubGrupo"])))
                .Where(x => ids.Count > 0 ? ids.Contains((long)x.s["Id"]) : subGrupo > 0 ? (long)x.s["Id"] == subGrupo : grupo == 0 || (long)x.s["IdGrupo"] == grupo)
                .Select(x => Novo(("IdEmpresa", p["IdEmpresa"]), ("IdCombustivel", x.m["Id"]), ("DescricaoGrupo", Grupo(x.s["IdGrupo"])?["Nome"]), ("DescricaoSubGrupo", x.s["Nome"]),
                    ("DescricaoMercadoria", x.m["Descricao"]), ("PrecoCusto", x.m["PrecoCusto"]), ("PrecoVenda", x.m["PrecoVenda"]), ("Saldo", x.m["Saldo"]),
                    ("TipoMercadoria", TiposMercadoria[(int)x.m["TipoMercadoria"]]))));
        }

        /// <summary>
        /// Médias diárias do período para o combustível e a estimativa para o mês da data final; sem vendas no período, nenhuma linha.
        /// </summary>
        private JToken ProjecaoVenda(JObject p)
        {
            var (ini, fim) = Periodo(p, "DataInicial", "DataFinal");
            var combustivel = T("combustiveis", p).FirstOrDefault(c => (long)c["Id"] == (long)p["IdCombustivel"]);
            if (combustivel == null) return new JArray();
            var vendas = Abastecimentos(p, ini, fim).Where(v => (long)v["IdCombustivel"] == (long)combustivel["Id"]).ToList();
            if (vendas.Count == 0) return new JArray();
            decimal dias = Math.Max(1, (fim - ini).Days + 1), diasMes = DateTime.DaysInMonth(fim.Year, fim.Month);
            decimal valor = vendas.Sum(v => (decimal)v["ValorTotalVenda"]), litros = vendas.Sum(v => (decimal)v["VendaCaixaLitros"]);
            return new JArray(Novo(("Empresa", Empresa(p["IdEmpresa"])["DescricaoEmpresa"]), ("IdEmpresa", p["IdEmpresa"]), ("Mercadoria", combustivel["DescricaoCombustivel"]),
                ("ValorMedia", R(valor / dias)), ("ValorPeriodo", valor), ("QuantidadeMedia", R(litros / dias)), ("QuantidadePeriodo", litros),
                ("ValorTotalEstimado", R(valor / dias * diasMes)), ("QuantidadeTotalEstimada", R(litros / dias * diasMes))));
        }

        private JToken RankingFrentistas(JObject p)
        {
            var (ini, fim) = Periodo(p, "DataInicial", "DataFinal");
            var ids = Ids(p["Combustiveis"]);
            var empresa = Empresa(p["IdEmpresa"]);
            return new JArray(Abastecimentos(p, ini, fim).Where(v => ids.Count == 0 || ids.Contains((long)v["IdCombustivel"])).GroupBy(v => (long)v["IdFuncionario"])
                .Select(g => Novo(("NomeFuncionario", Funcionario(g.Key)?["Nome"]), ("IdFuncionario", g.Key), ("QuantidadeVendida", g.Sum(v => (decimal)v["VendaCaixaLitros"])),
                    ("ValorTotalEmVendas", g.Sum(v => (decimal)v["ValorTotalVenda"])), ("DataEntradaTurno", Iso(g.Min(v => Data(v["DataAbastecimento"]).Value))),
                    ("DataSaidaTurno", Iso(g.Max(v => Data(v["DataAbastecimento"]).Value))), ("IdEmpresa", p["IdEmpresa"]),
                    ("DescricaoEmpresa", empresa?["DescricaoEmpresa"]), ("CNPJEmpresa", empresa?["CNPJEmpresa"]))));
        }

        private JToken GerarToken(JObject p)
        {
            var agora = DateTime.Now;
            int horas = (int?)p["TempoValidade"] ?? 0;
            var token = Novo(("Id", T("tokens").Select(t => (long)t["Id"]).DefaultIfEmpty(0).Max() + 1), ("IdEmpresa", p["IdEmpresa"]), ("IdUsuario", p["IdUsuario"]),
                ("Chave", Random.Shared.Next(100000, 1000000).ToString(CultureInfo.InvariantCulture)), ("DataHoraCriacao", Iso(agora)),
                ("DescricaoAcaoPDV", "TOKEN GERADO PELO TALLEVEX"), ("DataHoraValidade", horas > 0 ? Iso(agora.AddHours(horas)) : null),
                ("Caixas", new JArray((p["Itens"] ?? new JArray()).Select(i => i["Id"]))));
            ((JArray)Dados["tokens"]).Add(token);
            return TokenMeta(token);
        }

        /// <summary>
        /// Faturamento, margem e ticket médio calculados das mesmas linhas do painel de mercadorias.
        /// </summary>
        private JToken FaturamentoDashboard(JObject p)
        {
            var (ini, fim) = Periodo(p, "DataInicio", "DataTermino");
            var vendas = VendasMercadoria(p, ini, fim);
            decimal total = vendas.Sum(v => (decimal)v["Valor"]), custo = vendas.Sum(v => (decimal)v["TotalCustoMedio"]);
            int atendimentos = vendas.Where(v => v["IdDocumento"] != null).Select(v => (long)v["IdDocumento"]).Distinct().Count() + vendas.Sum(v => (int?)v["QuantidadeAbastecimentos"] ?? 0);
            return Novo(("ValorFaturamento", total), ("MargeLucro", total > 0 ? R((total - custo) * 100 / total) : 0m), ("ValorTicketMedio", atendimentos > 0 ? R(total / atendimentos) : 0m));
        }

        private JToken PendenciasAprovacao(JObject p)
        {
            var (ini, fim) = Periodo(p, "DataInicio", "DataTermino");
            var tipos = Ids(p["TiposTitulos"]);
            tipos.Remove(-1);
            long tipo = (long?)p["Tipo"] ?? -1, parceiro = (long?)p["IdParceiro"] ?? 0;
            return new JArray(T("lancamentos", p).Where(l => (string)l["Situacao"] == "PENDENTE" && Em(l["Solicitacao"], ini, fim)
                    && (tipos.Count == 0 || tipos.Contains((long)l["TipoLancamento"]))
                    && (tipo < 0 || tipo == (string.IsNullOrWhiteSpace((string)l["IdFaturas"]) ? 0 : 1))
                    && (parceiro == 0 || parceiro == (long?)l["IdParceiro"]))
                .Select(l => Mais(l, ("ParceiroNegocio", Parceiro(l["IdParceiro"])?["NomeRazao"]))));
        }

        private JToken DecidirLancamentos(JObject p, string situacao)
        {
            var ids = (p["Lancamentos"] ?? new JArray()).Select(l => (long?)l["Id"]).ToHashSet();
            var lancamentos = T("lancamentos", p).Where(l => (string)p["Chave"] == "TalleVex" && ids.Contains((long)l["Id"]) && (string)l["Situacao"] == "PENDENTE").ToList();
            foreach (var lancamento in lancamentos)
            {
                lancamento["Situacao"] = situacao;
                lancamento["IdUsuarioDecisao"] = p["IdUsuario"];
            }
            return lancamentos.Count > 0;
        }

        /// <summary>
        /// Abastecimentos do período com o frentista e, no valor líquido (TipoValor 1), descontos e acréscimos.
        /// </summary>
        private JToken VendaCombustivel(JObject p)
        {
            var (ini, fim) = Periodo(p, "DataInicio", "DataTermino");
            bool liquido = (int?)p["TipoValor"] == 1;
            return new JArray(Abastecimentos(p, ini, fim).Select(v =>
            {
                var combustivel = Combustivel(v["IdCombustivel"]);
                var frentista = Funcionario((long)v["IdFuncionario"]);
                decimal valor = (decimal)v["ValorTotalVenda"] + (liquido ? D(v["DescontoAcrescimoItem"]) + D(v["AcrescimoSubtotal"]) - D(v["DescontoSubtotal"]) : 0);
                return Mais(v, ("Descricao", combustivel["DescricaoCombustivel"]), ("CodigoBarra", combustivel["CodigoBarra"]), ("IdParceiroNegocio", frentista["Id"]),
                    ("NomeParceiroNegocio", frentista["Nome"]), ("NumeroIdentificacao", frentista["NumeroIdentificacao"]), ("ValorTotalVenda", valor));
            }));
        }

        #endregion

        #region Consultas aos registros

        private IEnumerable<JObject> T(string tabela) => ((JArray)Dados[tabela]).Cast<JObject>();

        /// <summary>
        /// As linhas da tabela que são da empresa pedida (IdEmpresa dos parâmetros).
        /// </summary>
        private IEnumerable<JObject> T(string tabela, JObject p) => T(tabela).Where(r => (long)r["IdEmpresa"] == (long)p["IdEmpresa"]);

        private JObject Por(string tabela, string campo, JToken id) =>
            id == null || id.Type == JTokenType.Null ? null : T(tabela).FirstOrDefault(r => (long)r[campo] == (long)id);

        private JObject Empresa(JToken id) => Por("empresas", "IdEmpresa", id);
        private JObject Usuario(JToken id) => Por("usuarios", "Id", id);
        private JObject Parceiro(JToken id) => Por("parceiros", "Id", id);
        private JObject Combustivel(JToken id) => Por("combustiveis", "Id", id);
        private JObject Funcionario(JToken id) => Por("funcionarios", "Id", id);
        private JObject Grupo(JToken id) => Por("grupos", "Id", id);
        private JObject SubGrupo(JToken id) => Por("subgrupos", "Id", id);
        private JToken DescricaoTipoPreco(JToken id) => Por("tiposPreco", "IdTipoPreco", id)?["DescricaoTipoPreco"];

        /// <summary>
        /// A empresa cujo CNPJ tem os mesmos dígitos (a máscara não importa).
        /// </summary>
        private JObject EmpresaPeloCnpj(string cnpj) =>
            T("empresas").FirstOrDefault(e => Digitos((string)e["CNPJEmpresa"]) == Digitos(cnpj) && Digitos(cnpj) != "");

        private static bool MesmoLogin(JObject usuario, JToken login, JToken senha) =>
            string.Equals((string)usuario["Login"], (string)login, StringComparison.OrdinalIgnoreCase) && (string)usuario["Senha"] == (string)senha;

        private static bool TemEmpresa(JObject usuario, JToken idEmpresa) =>
            usuario != null && idEmpresa != null && idEmpresa.Type != JTokenType.Null && usuario["Empresas"].Values<long>().Contains((long)idEmpresa);

        /// <summary>
        /// As mercadorias da empresa e os combustíveis vistos como mercadoria (preço do primeiro tipo de preço, saldo dos tanques).
        /// </summary>
        private IEnumerable<JObject> Mercadorias(JObject p) => T("mercadorias", p).Concat(T("combustiveis", p).Select(c => Novo(
            ("Id", c["Id"]), ("IdSubGrupo", c["IdSubGrupo"]), ("Descricao", c["DescricaoCombustivel"]), ("TipoMercadoria", 1), ("PrecoCusto", c["PrecoCusto"]),
            ("PrecoVenda", T("precos").Where(x => (long)x["IdCombustivel"] == (long)c["Id"]).OrderBy(x => (long)x["IdTipoPreco"]).Select(x => x["Preco"]).FirstOrDefault()),
            ("Saldo", T("tanques").Where(t => (long)t["IdCombustivel"] == (long)c["Id"]).Sum(t => (decimal)t["EstoqueAtual"])))));

        /// <summary>
        /// Abastecimentos da empresa no período; os do gerenciador (ainda não levados à retaguarda) só com comGerenciador.
        /// </summary>
        private IEnumerable<JObject> Abastecimentos(JObject p, DateTime ini, DateTime fim, bool comGerenciador = false) =>
            T("vendasCombustivel", p).Where(v => Em(v["DataAbastecimento"], ini, fim) && (comGerenciador || !((bool?)v["Gerenciador"] ?? false)));

        /// <summary>
        /// Linhas de VendaMercadoriaDTO: primeiro as vendas de mercadorias (com IdDocumento), depois uma por combustível.
        /// </summary>
        private List<JObject> VendasMercadoria(JObject p, DateTime ini, DateTime fim)
        {
            var empresa = Empresa(p["IdEmpresa"]);
            JObject Linha(JToken idSubGrupo, JToken id, JToken descricao, JToken tipo, decimal quantidade, decimal valor, decimal custo, params (string, object)[] outros)
            {
                var subGrupo = SubGrupo(idSubGrupo);
                return Mais(Novo(("IdEmpresa", p["IdEmpresa"]), ("NomeEmpresa", empresa?["DescricaoEmpresa"]), ("IdGrupo", subGrupo?["IdGrupo"]), ("IdSubGrupo", idSubGrupo),
                    ("IdMercadoria", id), ("NomeGrupo", Grupo(subGrupo?["IdGrupo"])?["Nome"]), ("NomeSubGrupo", subGrupo?["Nome"]), ("Descricao", descricao),
                    ("Quantidade", quantidade), ("Valor", valor), ("LucroBruto", valor - custo), ("TipoMercadoria", tipo), ("TotalCustoMedio", custo)), outros);
            }

            var produtos = T("vendasMercadoria", p).Where(v => Em(v["DataMovimentacao"], ini, fim)).OrderBy(v => Data(v["DataMovimentacao"])).Select(v =>
            {
                var mercadoria = Por("mercadorias", "Id", v["IdMercadoria"]);
                return Linha(mercadoria["IdSubGrupo"], v["IdMercadoria"], mercadoria["Descricao"], mercadoria["TipoMercadoria"], (decimal)v["Quantidade"], (decimal)v["Valor"],
                    R((decimal)v["Quantidade"] * (decimal)mercadoria["PrecoCusto"]), ("DataMovimentacao", v["DataMovimentacao"]), ("IdDocumento", v["IdDocumento"]));
            });
            var combustiveis = Abastecimentos(p, ini, fim).GroupBy(v => (long)v["IdCombustivel"]).OrderBy(g => g.Key).Select(g =>
            {
                var combustivel = Combustivel(g.Key);
                decimal litros = g.Sum(v => (decimal)v["VendaCaixaLitros"]);
                return Linha(combustivel["IdSubGrupo"], g.Key, combustivel["DescricaoCombustivel"], 1, litros, g.Sum(v => (decimal)v["ValorTotalVenda"]),
                    R(litros * (decimal)combustivel["PrecoCusto"]), ("QuantidadeAbastecimentos", g.Count()));
            });
            return produtos.Concat(combustiveis).ToList();
        }

        private static JObject TokenMeta(JObject token) => Copia(token, "Id", "Chave", "DataHoraCriacao", "DataHoraUtilizacao", "UsuarioUtilizou", "DescricaoAcaoPDV");

        /// <summary>
        /// Guarda o registro do dispositivo (troca o que tiver a mesma chave) e responde true.
        /// </summary>
        private JToken GuardarDispositivo(JObject registro, string chave)
        {
            foreach (var antigo in T("dispositivos").Where(d => (string)d[chave] == (string)registro[chave]).ToList()) antigo.Remove();
            ((JArray)Dados["dispositivos"]).Add(registro);
            return true;
        }

        private static bool Removido(JObject registro)
        {
            registro.Remove();
            return true;
        }

        #endregion

        #region Utilitários

        /// <summary>
        /// Um objeto novo só com os campos pedidos que existem no registro.
        /// </summary>
        private static JObject Copia(JObject registro, params string[] campos) =>
            new JObject(campos.Where(c => registro[c] != null).Select(c => new JProperty(c, registro[c].DeepClone())));

        /// <summary>
        /// Uma cópia do registro com os campos dados; valores nulos são omitidos (um tipo de valor ausente vale o padrão).
        /// </summary>
        private static JObject Mais(JObject registro, params (string campo, object valor)[] campos)
        {
            var novo = (JObject)registro.DeepClone();
            foreach (var (campo, valor) in campos)
            {
                if (valor == null || (valor is JToken token && token.Type == JTokenType.Null)) novo.Remove(campo);
                else novo[campo] = valor is JToken t ? t.DeepClone() : JToken.FromObject(valor);
            }
            return novo;
        }

        private static JObject Novo(params (string campo, object valor)[] campos) => Mais(new JObject(), campos);

        /// <summary>
        /// Lê datas com tolerância: "2024-03-05T00:00:00", "2024-03-05T00.00.00", com ou sem fuso (o fuso é ignorado).
        /// </summary>
        private static DateTime? Data(JToken valor)
        {
            var m = Regex.Match(valor?.Type == JTokenType.String ? (string)valor : "", @"(\d{4})\D(\d{1,2})\D(\d{1,2})(?:\D(\d{1,2})\D(\d{1,2})(?:\D(\d{1,2}))?)?");
            if (!m.Success) return null;
            int N(int grupo) => m.Groups[grupo].Success ? int.Parse(m.Groups[grupo].Value, CultureInfo.InvariantCulture) : 0;
            int ano = N(1) > DateTime.Today.Year + 400 ? N(1) - 543 : N(1); // ano budista de algumas culturas
            return new DateTime(ano, N(2), N(3), N(4), N(5), N(6));
        }

        private static string Iso(DateTime data) => data.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);

        /// <summary>
        /// O período pedido em dias inteiros (sem data = hoje).
        /// </summary>
        private static (DateTime, DateTime) Periodo(JObject p, string inicio, string fim) =>
            ((Data(p[inicio]) ?? DateTime.Today).Date, (Data(p[fim]) ?? DateTime.Today).Date);

        private static bool Em(JToken data, DateTime ini, DateTime fim) => Data(data)?.Date is DateTime d && d >= ini && d <= fim;

        /// <summary>
        /// Lista de ids em texto ("3, 4", "12,13", "" = nenhum).
        /// </summary>
        private static HashSet<long> Ids(JToken texto) =>
            ((string)texto ?? "").Split(',').Select(x => x.Trim()).Where(x => x != "").Select(x => long.Parse(x, CultureInfo.InvariantCulture)).ToHashSet();

        private static string Digitos(string texto) => new string((texto ?? "").Where(char.IsDigit).ToArray());

        private static decimal D(JToken valor) => (decimal?)valor ?? 0;

        private static decimal R(decimal valor) => Math.Round(valor, 2);

        #endregion
    }
}
