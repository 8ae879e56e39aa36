/*
 * Enumerates the payment types a sale or movement can close with, numbered 0 to 40 without gaps.
 * Each type carries a DescriptionAttribute with the uppercase label to show and a
 * CategoryAttribute with a hex colour string. Colours repeat heavily, so a colour alone never
 * identifies a type. The labels shown to users come from Description, and several differ from the
 * member names.
 */
using System.ComponentModel;

namespace TorsaFen.Meta.Modelo.Enumeradores
{
    public enum ETipoFinalizadora
    {
        /// <summary>
        /// Dinheiro is 0, so an unassigned field of this enum reads as cash.
        /// </summary>
        [Category("#0FD94F")]
        [Description("DINHEIRO")]
        Dinheiro = 0,
        [Category("#FFF8E4")]
        [Description("CHEQUE")]
        Cheque = 1,
        [Category("#F5F118")]
        [Description("CARTÃO")]
        Cartao = 2,
        [Category("#FF9B05")]
        [Description("VENDA À PRAZO")]
        VendaPrazo = 3,        
        [Category("#A9ED34")]
        [Description("TROCO DE SAÍDA")]
        TrocoSaida = 4,
        /// <summary>
        /// "#ED34D4" is shared by the four members from ContraValeEmitido to Requisicao.
        /// </summary>
        [Category("#ED34D4")]
        [Description("CONTRA-VALE EMITIDO")]
        ContraValeEmitido = 5,
        [Category("#ED34D4")]
        [Description("CONTRA-VALE RECEBIDO")]
        ContraValeRecebido = 6,
        [Category("#ED34D4")]
        [Description("REQUISIÇÃO SALDO")]
        RequisicaoSaldo = 7,
        /// <summary>
        /// The member is Requisicao, but its label reads "TROCO REQUISIÇÃO".
        /// </summary>
        [Category("#ED34D4")]
        [Description("TROCO REQUISIÇÃO")]
        Requisicao = 8,
        [Category("#9d34ed")]
        [Description("CARTA-FRETE UTILIZADA")]
        CartaFreteUtilizada = 9,                
        [Category("#9d34ed")]
        [Description("CARTA FRETE")]
        CartaFrete = 10,
        /// <summary>
        /// The member name says "Utilizado", while the label says "EMITIDO".
        /// </summary>
        [Category("#7234ed")]
        [Description("CHEQUE-TROCO EMITIDO")]
        ChequeTrocoUtilizado = 11,
        [Category("#1AC6ED")]
        [Description("VALE BRINDE")]
        ValeBrinde = 12,
        [Category("#ede734")]
        [Description("PRÉ-VENDA")]
        PreVenda = 13,
        [Category("#ede734")]
        [Description("CORTESIA")]
        Cortesia = 14,
        [Category("#ede734")]
        [Description("VENDA RP")]
        VendaRp = 15,
        [Category("#3462ed")]
        [Description("VALE BRINDE EMITIDO")]
        ValeBrindeEmitido = 16,
        /// <summary>
        /// "#a9ed34" is the same colour as TrocoSaida's "#A9ED34" but in lower case. An ordinal
        /// string comparison treats the two as different.
        /// </summary>
        [Category("#a9ed34")]
        [Description("RECEBIMENTO GENÉRICO")]
        RecebimentoGenerico = 17,
        /// <summary>
        /// From here to CashBack every member uses "#edea34". That is one digit away from the
        /// "#ede734" of PreVenda, Cortesia and VendaRp, so it is a different colour.
        /// </summary>
        [Category("#edea34")]
        [Description("PAGAMENTO GENÉRICO")]
        PagamentoGenerico = 18,
        [Category("#edea34")]
        [Description("EMPRESA A PAGAR")]
        EmpresaAPagar = 19,
        [Category("#edea34")]
        [Description("EMPRESA A RECEBER")]
        EmpresaAReceber = 20,
        /// <summary>
        /// Shown as "CHEQUE TERCEIRO" although the member is ChequeParceiroBaixado.
        /// </summary>
        [Category("#edea34")]
        [Description("CHEQUE TERCEIRO")]
        ChequeParceiroBaixado = 21,
        [Category("#edea34")]
        [Description("PAGAMENTO CONTA CONCILIADA")]
        PagamentoContaConciliadaCredito = 22,
        [Category("#edea34")]
        [Description("RECEBIMENTO CONTA CONCILIADA")]
        RecebimentoContaConciliadaDebito = 23,
        /// <summary>
        /// Shown only as "FORNECEDOR".
        /// </summary>
        [Category("#edea34")]
        [Description("FORNECEDOR")]
        BoletoFornecedor = 24,
        [Category("#edea34")]
        [Description("USO CONSUMO")]
        UsoConsumo = 25,
        [Category("#edea34")]
        [Description("CRM")]
        CRM = 26,
        [Category("#edea34")]
        [Description("CRM EMITIDO")]
        CRMEmitido = 27,
        [Category("#edea34")]
        [Description("REQUISIÇÃO RECEBER OUTRA EMPRESA")]
        RequisicaoOutraEmpresaReceber = 28,
        [Category("#edea34")]
        [Description("REQUISIÇÃO PAGAR OUTRA EMPRESA")]
        RequisicaoPagarOutraEmpresa = 29,
        [Category("#edea34")]
        [Description("CONTRA-VALE RECEBER OUTRA EMPRESA")]
        ContraValeOutraEmpresaReceber = 30,
        [Category("#edea34")]
        [Description("CONTRA-VALE PAGAR OUTRA EMPRESA")]
        ContraValePagarOutraEmpresa = 31,
        [Category("#edea34")]
        [Description("VALE BRINDE RECEBER OUTRA EMPRESA")]
        ValeBrindeOutraEmpresaReceber = 32,
        [Category("#edea34")]
        [Description("VALE BRINDE PAGAR OUTRA EMPRESA")]
        ValeBrindePagarOutraEmpresa = 33,        
        [Category("#edea34")]
        [Description("CHEQUE TERCEIRO TROCO")]
        ChequeTerceiroTroco = 34,
        [Category("#edea34")]
        [Description("DEPÓSITO")]
        Deposito = 35,
        [Category("#edea34")]
        [Description("MERCADO PAGO")]
        MercadoPago = 36, 
        [Category("#edea34")]
        [Description("DEPÓSITO ENTRADA")]
        DepositoEntrada = 37,
        [Category("#edea34")]
        [Description("TROCO DINHEIRO")]
        TrocoDinheiro = 38,
        [Category("#edea34")]
        [Description("OUTROS")]
        Outros = 39,
        [Category("#edea34")]
        [Description("CASHBACK")]
        CashBack = 40,
    }
}
