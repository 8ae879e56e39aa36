/*
 * Declares asynchronous sales report queries, most bounded by a start DateTime, an end DateTime
 * and one company id. Parameter order differs between methods: some take the dates first and
 * others take the company id first. Positional calls must therefore follow each signature.
 */
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Modelo.Enumeradores;
using TorsaFen.Meta.Modelo.Financeiro;
using TorsaFen.Meta.Modelo.Relatorios;
using TorsaFen.Meta.Modelo.Relatorios.Venda;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TorsaFen.Meta.Cliente.Interface.Relatorios
{
    public interface IClienteRelatoriosVenda
    {
        Task<IList<ProdutoSemGiro>> ObterProdutosSemGiro(long idEmpresa, int dias);
        Task<IList<DespesaReceita>> ObterDespesasReceitas(DateTime dataInicial, DateTime dataFinal, long idEmpresa);
        Task<IList<ProdutoCurvaABC>> ObterCurvaABCProduto(long idEmpresa, DateTime dataInicio, DateTime dataTermino);
        Task<IList<ParceiroNegocioCurvaABC>> ObterCurvaABCParceiroNegocio(long idEmpresa, DateTime dataInicio, DateTime dataTermino);
        Task<IList<VendaPorFinalizadora>> ObterVendasPorFinalizadoras(DateTime dataInicial, DateTime dataFinal, long idEmpresa);
        /// <summary>
        /// tipoValor and tipoData are plain ints rather than enums, so this signature does not
        /// restrict which codes a caller may pass.
        /// </summary>
        Task<IList<VendaCombustivelDTO>> ObterVendasCombustivel(DateTime dataInicial, DateTime dataFinal, long idEmpresa, int tipoValor, int tipoData);
        /// <summary>
        /// The real-time query and the per-employee query both receive the list of Combustivel to
        /// cover, not a single id.
        /// </summary>
        Task<IList<VendasTempoRealDetalhe>> ObterVendaCombustivelEmTempoReal(DateTime dataInicial, DateTime dataFinal, long idEmpresa, IList<Combustivel> combustiveis);
        Task<IList<RankingFrentistasDetalhe>> ObterVendaCombustivelPorFuncionario(DateTime dataInicial, DateTime dataFinal, long idEmpresa, IList<Combustivel> combustiveis);
        Task<IList<ProjecaoVendaCombustivel>> ObterProjecaoVendaCombustivel(DateTime dataInicial, DateTime dataFinal, long idEmpresa, long idCombustivel);
        /// <summary>
        /// The filters here are loose: empresas and idsFiltro are strings, tipoMercadoria is
        /// nullable so it may be left out, and tipoFiltroMercadoria and tipoCusto are int codes.
        /// </summary>
        Task<IList<VendaMercadoriaDTO>> ObterVendaMercadoria(DateTime dataInicio, DateTime dataTermino, int tipoFiltroMercadoria, string empresas, string idsFiltro, ETipoMercadoria? tipoMercadoria, int tipoCusto);
        Task<IList<VendaMercadoriaDTO>> ObterVendaMercadoriaDashboard(DateTime dataInicio, DateTime dataTermino, long idEmpresa);

    }
}
