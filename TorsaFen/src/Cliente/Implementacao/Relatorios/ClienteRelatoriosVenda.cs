/*
 * Fetches sales, fuel and finance report data from the server for one or more companies and a date
 * range. Each method serializes a parameter object to JSON and sends it through ClienteBase
 * helpers. Some build an action address that is fetched with GetAsync; others pass the client with
 * an operation name or action and get the response back. TratarRetornoOperacao then turns the
 * response into the typed list. Each call creates its own HttpClient with a ten-minute timeout and
 * disposes it when the call ends, and every date is cut to midnight before it is sent. The
 * parameter classes at the end give the JSON shape, and most of their dates go through
 * CustomDateTimeConverter.
 */
using TorsaFen.Meta.Cliente.Interface.Relatorios;
using TorsaFen.Meta.Controls;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Modelo.Enumerable;
using TorsaFen.Meta.Modelo.Enumeradores;
using TorsaFen.Meta.Utilitarios;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using static TorsaFen.Meta.Utilitarios.Extensions.ExtensionsString;

namespace TorsaFen.Meta.Cliente.Implementacao.Relatorios
{
    public class ClienteRelatoriosVenda : ClienteBase, IClienteRelatoriosVenda
    {
        /// <summary>
        /// Sends only the company id and a day count. The parameters travel in the action address
        /// that GetAsync requests, and the response is read as a list of ProdutoSemGiro.
        /// </summary>
        public async Task<IList<ProdutoSemGiro>> ObterProdutosSemGiro(long idEmpresa, int dias)
        {
            using (var cliente = new HttpClient())
            {
                var parametros = JsonConvert.SerializeObject(new ParametroRelatorioProdutoSemGiroDTO()
                {
                    IdEmpresa = idEmpresa,
                    QuantidadeDias = dias
                });

                // TimeSpan(0, 10, 0) means hours, minutes and seconds, so this is ten minutes
                // instead of HttpClient's default 100 seconds. A slower reply ends the await with
                // a cancellation exception, and every method here sets the same value.
                cliente.Timeout = new System.TimeSpan(0, 10, 0);

                // The serialized parameters are handed over with the action, so the returned
                // address is what carries them: the GET request that follows sends no body.
                var acaoServidor = ObterAcaoServidor(EAcaoCliente.ObterDadosRelatorioProdutoSemGiro, parametros);

                var response = await cliente.GetAsync(acaoServidor);

                return await this.TratarRetornoOperacao<IList<ProdutoSemGiro>>(response);
            }
        }

        /// <summary>
        /// Asks for the product curve data of one company between two dates, using the GET address
        /// path.
        /// </summary>
        public async Task<IList<ProdutoCurvaABC>> ObterCurvaABCProduto(long idEmpresa, System.DateTime dataInicio, System.DateTime dataTermino)
        {
            using (var cliente = new HttpClient())
            {
                // Rebuilding each date from its year, month and day drops the time of day, so
                // 14:35 on a given day becomes 00:00 of that day. The new values have
                // DateTimeKind.Unspecified whatever kind the input had.
                var dtInicio = new System.DateTime(dataInicio.Year, dataInicio.Month, dataInicio.Day);
                var dtTermino = new System.DateTime(dataTermino.Year, dataTermino.Month, dataTermino.Day);
                var parametros = JsonConvert.SerializeObject(new ParametroRelatorioCurvaABCProdutoDTO()
                {
                    IdEmpresa = idEmpresa,
                    DataInicio = dtInicio,
                    DataTermino = dtTermino
                });

                cliente.Timeout = new System.TimeSpan(0, 10, 0);

                var acaoServidor = ObterAcaoServidor(EAcaoCliente.ObterDadosRelatorioCurvaABCProduto, parametros);

                var response = await cliente.GetAsync(acaoServidor);

                return await this.TratarRetornoOperacao<IList<ProdutoCurvaABC>>(response);
            }
        }

        /// <summary>
        /// Same request shape as the product curve, with its own parameter class and action, and
        /// the response is read as a list of ParceiroNegocioCurvaABC.
        /// </summary>
        public async Task<IList<ParceiroNegocioCurvaABC>> ObterCurvaABCParceiroNegocio(long idEmpresa, System.DateTime dataInicio, System.DateTime dataTermino)
        {
            using (var cliente = new HttpClient())
            {
                var dtInicio = new System.DateTime(dataInicio.Year, dataInicio.Month, dataInicio.Day);
                var dtTermino = new System.DateTime(dataTermino.Year, dataTermino.Month, dataTermino.Day);
                var parametros = JsonConvert.SerializeObject(new ParametroRelatorioCurvaABCParceiroNegocioDTO()
                {
                    IdEmpresa = idEmpresa,
                    DataInicio = dtInicio,
                    DataTermino = dtTermino
                });

                cliente.Timeout = new System.TimeSpan(0, 10, 0);

                // The action reaches the server as its number (11), not its name.
                var acaoServidor = ObterAcaoServidor(EAcaoCliente.ObterDadosRelatorioCusvaABCParceiroNegocio, parametros);

                var response = await cliente.GetAsync(acaoServidor);

                return await this.TratarRetornoOperacao<IList<ParceiroNegocioCurvaABC>>(response);
            }
        }

        /// <summary>
        /// Here the dates come before the company id in the signature, and the parameter class
        /// names them DataInicial and DataFinal.
        /// </summary>
        public async Task<IList<VendaPorFinalizadora>> ObterVendasPorFinalizadoras(System.DateTime dataInicial, System.DateTime dataFinal, long idEmpresa)
        {
            using (var cliente = new HttpClient())
            {
                var dtInicial = new System.DateTime(dataInicial.Year, dataInicial.Month, dataInicial.Day);
                var dtFinal = new System.DateTime(dataFinal.Year, dataFinal.Month, dataFinal.Day);
                var parametros = JsonConvert.SerializeObject(new ParametroRelatorioVendaPorFinalizadoraDTO()
                {
                    IdEmpresa = idEmpresa,
                    DataInicial = dtInicial,
                    DataFinal = dtFinal
                });

                cliente.Timeout = new System.TimeSpan(0, 10, 0);

                var acaoServidor = ObterAcaoServidor(EAcaoCliente.ObterDadosRelatorioVendaPorFinalizadora, parametros);

                var response = await cliente.GetAsync(acaoServidor);

                return await this.TratarRetornoOperacao<IList<VendaPorFinalizadora>>(response);
            }
        }

        /// <summary>
        /// tipoValor and tipoData are passed on unchanged as plain integers, and no range is
        /// checked here.
        /// </summary>
        public async Task<IList<Modelo.Relatorios.VendaCombustivelDTO>> ObterVendasCombustivel(System.DateTime dataInicial, System.DateTime dataFinal, long idEmpresa, int tipoValor, int tipoData)
        {
            using (var cliente = new HttpClient())
            {
                var dtInicial = new System.DateTime(dataInicial.Year, dataInicial.Month, dataInicial.Day);
                var dtFinal = new System.DateTime(dataFinal.Year, dataFinal.Month, dataFinal.Day);
                // This parameter class has nullable dates and no CustomDateTimeConverter, so its
                // dates are written by Newtonsoft's own date handling, unlike most other reports
                // here.
                var parametros = JsonConvert.SerializeObject(new ParametroRelatorioVensaCombustivelDTO()
                {
                    TipoData = tipoData,
                    IdEmpresa = idEmpresa,
                    TipoValor = tipoValor,
                    DataInicio = dtInicial,
                    DataTermino = dtFinal
                });

                // Sets the limit on buffered response content to int.MaxValue bytes,
                // 2,147,483,647, for this request.
                cliente.MaxResponseContentBufferSize = int.MaxValue;
                cliente.Timeout = new System.TimeSpan(0, 10, 0);

                // Sent as a POST to the operation "OperacaoRelatorioVendaCombustivel"; that text is the
                // operation name the server receives.
                var response = await ExecutaOperacaoServidorPost(cliente, "OperacaoRelatorioVendaCombustivel", parametros);

                return await this.TratarRetornoOperacao<IList<Modelo.Relatorios.VendaCombustivelDTO>>(response);
            }
        }

        /// <summary>
        /// ObterAcaoServidorPost takes the client itself with the action and returns the response.
        /// This differs from the GET path, where the address is built first and fetched here.
        /// </summary>
        public async Task<IList<Modelo.Financeiro.DespesaReceita>> ObterDespesasReceitas(System.DateTime dataInicial, System.DateTime dataFinal, long idEmpresa)
        {
            using (var cliente = new HttpClient())
            {
                var dtInicial = new System.DateTime(dataInicial.Year, dataInicial.Month, dataInicial.Day);
                var dtFinal = new System.DateTime(dataFinal.Year, dataFinal.Month, dataFinal.Day);
                var parametros = JsonConvert.SerializeObject(new ParametroRelatorioDespesaReceitaDTO()
                {
                    IdEmpresa = idEmpresa,
                    DataInicial = dtInicial,
                    DataFinal = dtFinal
                });

                cliente.Timeout = new System.TimeSpan(0, 10, 0);

                var response = await ObterAcaoServidorPost(cliente, EAcaoCliente.ObterDadosRelatorioDespesaReceita, parametros);

                return await this.TratarRetornoOperacao<IList<Modelo.Financeiro.DespesaReceita>>(response);
            }
        }

        public async Task<IList<VendasTempoRealDetalhe>> ObterVendaCombustivelEmTempoReal(System.DateTime dataInicial, System.DateTime dataFinal, long idEmpresa, IList<Combustivel> combustiveis)
        {
            // combustiveis must not be null, because its Count is read first. An empty list sends
            // "" without calling the extension.
            var IdCombustiveis = combustiveis.Count > 0 ? combustiveis.Select(x => x.IdCombustivelVersoes).GerarTextoComOsIdentificadoresDivididosPorVirgula() : string.Empty;

            using (var cliente = new HttpClient())
            {
                var dtInicial = new System.DateTime(dataInicial.Year, dataInicial.Month, dataInicial.Day);
                var dtFinal = new System.DateTime(dataFinal.Year, dataFinal.Month, dataFinal.Day);
                var parametros = JsonConvert.SerializeObject(new ParametroRelatorioVendaCombustivelEmTempoRealDTO()
                {
                    IdEmpresa = idEmpresa,
                    DataInicial = dtInicial,
                    DataFinal = dtFinal,
                    Combustiveis = IdCombustiveis
                });

                cliente.Timeout = new System.TimeSpan(0, 10, 0);

                // Uses the named-operation path, like the fuel sales report, with the built fuel
                // id text in Combustiveis.
                var response = await ExecutaOperacaoServidorPost(cliente, "OperacaoRelatorioVendaCombustivelTempoReal", parametros);

                return await this.TratarRetornoOperacao<IList<VendasTempoRealDetalhe>>(response);
            }
        }

        /// <summary>
        /// After the response arrives, each attendant gets a share of the total quantity, and the
        /// list is sorted by that share.
        /// </summary>
        public async Task<IList<RankingFrentistasDetalhe>> ObterVendaCombustivelPorFuncionario(System.DateTime dataInicial, System.DateTime dataFinal, long idEmpresa, IList<Combustivel> combustiveis)
        {
            // The same fuel id text as in the real-time report: an empty list gives "", and a null
            // list throws.
            var IdCombustiveis = combustiveis.Count > 0 ? combustiveis.Select(x => x.IdCombustivelVersoes).GerarTextoComOsIdentificadoresDivididosPorVirgula() : string.Empty;

            using (var cliente = new HttpClient())
            {
                var dtInicial = new System.DateTime(dataInicial.Year, dataInicial.Month, dataInicial.Day);
                var dtFinal = new System.DateTime(dataFinal.Year, dataFinal.Month, dataFinal.Day);
                var parametros = JsonConvert.SerializeObject(new ParametroRelatorioRankingFrentistaDTO()
                {
                    IdEmpresa = idEmpresa,
                    DataInicial = dtInicial,
                    DataFinal = dtFinal,
                    Combustiveis = IdCombustiveis
                });

                cliente.Timeout = new System.TimeSpan(0, 10, 0);

                var acaoServidor = ObterAcaoServidor(EAcaoCliente.ObterDadosRelatorioRankingFrentista, parametros);

                var response = await cliente.GetAsync(acaoServidor);

                var result = await this.TratarRetornoOperacao<IList<RankingFrentistasDetalhe>>(response);

                // A null or empty result skips the calculation and is returned as it was received.
                if (result.IsNotNull() && result.Count > 0)
                {
                    // Each attendant's share of the total quantity is calculated on the client.
                    // With quantities 30, 50 and 20 the total is 100, so the shares are 30, 50 and
                    // 20. A zero total gives every attendant a zero share.
                    var total = result.Sum(x => x.QuantidadeVendida);
                    foreach (var r in result)
                    {
                        r.Percentual = total == 0 ? 0 : (r.QuantidadeVendida * 100) / total;
                    }

                    // OrderByDescending is stable, so attendants with equal shares keep the
                    // server's order. The sorted copy is returned, not the list that was received.
                    return result.OrderByDescending(x => x.Percentual).ToList();
                }

                return result;
            }
        }

        /// <summary>
        /// Takes a single fuel id as a long, unlike the two previous methods, which take a list of
        /// fuels.
        /// </summary>
        public async Task<IList<ProjecaoVendaCombustivel>> ObterProjecaoVendaCombustivel(System.DateTime dataInicial, System.DateTime dataFinal, long idEmpresa, long idCombustivel)
        {
            using (var cliente = new HttpClient())
            {
                var dtInicial = new System.DateTime(dataInicial.Year, dataInicial.Month, dataInicial.Day);
                var dtFinal = new System.DateTime(dataFinal.Year, dataFinal.Month, dataFinal.Day);
                var parametros = JsonConvert.SerializeObject(new ParametroRelatorioProjecaoVendaCombustivelDTO()
                {
                    IdEmpresa = idEmpresa,
                    IdCombustivel = idCombustivel,
                    DataInicial = dtInicial,
                    DataFinal = dtFinal
                });

                cliente.Timeout = new System.TimeSpan(0, 10, 0);

                var acaoServidor = ObterAcaoServidor(EAcaoCliente.ObterDadosRelatorioProjecaoVendaCombustivel, parametros);

                var response = await cliente.GetAsync(acaoServidor);

                return await this.TratarRetornoOperacao<IList<ProjecaoVendaCombustivel>>(response);
            }
        }

        /// <summary>
        /// empresas and idsFiltro are sent as the given strings without changes. A null
        /// tipoMercadoria is written as JSON null under Newtonsoft's default settings.
        /// </summary>
        public async Task<IList<Modelo.Relatorios.Venda.VendaMercadoriaDTO>> ObterVendaMercadoria(System.DateTime dataInicio, System.DateTime dataTermino, int tipoFiltroMercadoria, string empresas, string idsFiltro, ETipoMercadoria? tipoMercadoria, int tipoCusto)
        {
            using (var cliente = new HttpClient())
            {
                var dtInicio = new System.DateTime(dataInicio.Year, dataInicio.Month, dataInicio.Day);
                var dtTermino = new System.DateTime(dataTermino.Year, dataTermino.Month, dataTermino.Day);
                var parametros = JsonConvert.SerializeObject(new ParametroRelatorioVendaMercadoriaDTO()
                {
                    Empresas = empresas,
                    IdsFiltro = idsFiltro,
                    TipoCusto = tipoCusto,
                    DataInicio = dtInicio,
                    DataTermino = dtTermino,
                    TipoMercadoria = tipoMercadoria,
                    TipoFiltroMercadoria = tipoFiltroMercadoria
                });

                cliente.Timeout = new System.TimeSpan(0, 10, 0);

                var response = await ExecutaOperacaoServidorPost(cliente, "OperacaoRelatorioVendaMercadoria", parametros);

                return await this.TratarRetornoOperacao<IList<Modelo.Relatorios.Venda.VendaMercadoriaDTO>>(response);
            }
        }

        public async Task<IList<Modelo.Relatorios.Venda.VendaMercadoriaDTO>> ObterVendaMercadoriaDashboard(System.DateTime dataInicio, System.DateTime dataTermino, long idEmpresa)
        {
            using (var cliente = new HttpClient())
            {
                var dtInicio = new System.DateTime(dataInicio.Year, dataInicio.Month, dataInicio.Day);
                var dtTermino = new System.DateTime(dataTermino.Year, dataTermino.Month, dataTermino.Day);
                // An anonymous object carries no JsonConverter attributes, so these dates use
                // Newtonsoft's default date handling and not CustomDateTimeConverter.
                var parametros = JsonConvert.SerializeObject(new
                {
                    IdEmpresa = idEmpresa,
                    DataInicio = dtInicio,
                    DataTermino = dtTermino
                });

                cliente.Timeout = new System.TimeSpan(0, 10, 0);

                var response = await ExecutaOperacaoServidorPost(cliente, "OperacaoVendaMercadoriaDashboard", parametros);

                return await this.TratarRetornoOperacao<IList<Modelo.Relatorios.Venda.VendaMercadoriaDTO>>(response);
            }
        }
    }

    /// <summary>
    /// JSON shape for the partner curve request: only the two dates go through
    /// CustomDateTimeConverter, and IdEmpresa is written as a plain number.
    /// </summary>
    public class ParametroRelatorioCurvaABCParceiroNegocioDTO
    {
        public long IdEmpresa { get; set; }

        [JsonConverter(typeof(CustomDateTimeConverter))]
        public System.DateTime DataInicio { get; set; }

        [JsonConverter(typeof(CustomDateTimeConverter))]
        public System.DateTime DataTermino { get; set; }
    }

    public class ParametroRelatorioCurvaABCProdutoDTO
    {
        public long IdEmpresa { get; set; }

        [JsonConverter(typeof(CustomDateTimeConverter))]
        public System.DateTime DataInicio { get; set; }

        [JsonConverter(typeof(CustomDateTimeConverter))]
        public System.DateTime DataTermino { get; set; }
    }

    /// <summary>
    /// Has no dates, so it needs no date converter.
    /// </summary>
    public class ParametroRelatorioProdutoSemGiroDTO
    {
        public long IdEmpresa { get; set; }
        public int QuantidadeDias { get; set; }
    }

    /// <summary>
    /// Fuel projection parameters: a single fuel id plus a converted date pair.
    /// </summary>
    public class ParametroRelatorioProjecaoVendaCombustivelDTO
    {
        public long IdEmpresa { get; set; }

        [JsonConverter(typeof(CustomDateTimeConverter))]
        public System.DateTime DataFinal { get; set; }

        public long IdCombustivel { get; set; }

        [JsonConverter(typeof(CustomDateTimeConverter))]
        public System.DateTime DataInicial { get; set; }
    }

    public class ParametroRelatorioRankingFrentistaDTO
    {
        [JsonConverter(typeof(CustomDateTimeConverter))]
        public System.DateTime DataInicial { get; set; }

        [JsonConverter(typeof(CustomDateTimeConverter))]
        public System.DateTime DataFinal { get; set; }
        public long IdEmpresa { get; set; }
        /// <summary>
        /// Holds the text built from the selected fuel ids, or "" when no fuel was selected.
        /// </summary>
        public string Combustiveis { get; set; }
    }

    public class ParametroRelatorioVendaPorFinalizadoraDTO
    {
        [JsonConverter(typeof(CustomDateTimeConverter))]
        public System.DateTime DataInicial { get; set; }

        [JsonConverter(typeof(CustomDateTimeConverter))]
        public System.DateTime DataFinal { get; set; }
        public long IdEmpresa { get; set; }
    }

    public class ParametroRelatorioDespesaReceitaDTO
    {
        [JsonConverter(typeof(CustomDateTimeConverter))]
        public System.DateTime DataInicial { get; set; }

        [JsonConverter(typeof(CustomDateTimeConverter))]
        public System.DateTime DataFinal { get; set; }
        public long IdEmpresa { get; set; }
    }

    public class ParametroRelatorioVendaCombustivelEmTempoRealDTO
    {
        [JsonConverter(typeof(CustomDateTimeConverter))]
        public System.DateTime DataInicial { get; set; }

        [JsonConverter(typeof(CustomDateTimeConverter))]
        public System.DateTime DataFinal { get; set; }
        public long IdEmpresa { get; set; }
        public string Combustiveis { get; set; }
    }

    /// <summary>
    /// Internal, unlike the other parameter classes. It carries several filter values as plain
    /// integers and strings, plus a nullable merchandise type.
    /// </summary>
    internal class ParametroRelatorioVendaMercadoriaDTO
    {
        [JsonConverter(typeof(CustomDateTimeConverter))]
        public System.DateTime DataInicio { get; set; }

        [JsonConverter(typeof(CustomDateTimeConverter))]
        public System.DateTime DataTermino { get; set; }
        public int TipoFiltroMercadoria { get; set; }
        public string Empresas { get; set; }
        public string IdsFiltro { get; set; }
        public ETipoMercadoria? TipoMercadoria { get; set; }
        public int TipoCusto { get; set; }
    }

    /// <summary>
    /// Used by ObterVendasCombustivel. Its dates are nullable and have no converter attribute, even
    /// though the method always fills them.
    /// </summary>
    public class ParametroRelatorioVensaCombustivelDTO
    {
        public long IdEmpresa { get; set; }
        public System.DateTime? DataInicio { get; set; }
        public System.DateTime? DataTermino { get; set; }
        public int TipoValor { get; set; }
        public int TipoData { get; set; }
    }
}
