using System.ComponentModel;

namespace TorsaFen.Meta.Modelo.Enumerable
{
    /// <summary>
    ///  Lista todos os tipos de titulos a receber e a pagar, para utilizar no filtro da tela do Aprovador de Lançamento.
    /// </summary>
    public enum ETipoTitulo : long
    {
        [Category("#fff8e4"), Description("TODOS")]
        Todos = -1,

        [Category("#f0807f")]
        [Description("PRAZO")]
        Prazo = 0,

        [Category("#ffc125")]
        [Description("CARTÃO")]
        Cartao = 1,

        /// <summary>
        /// The label "CHEQUE TERCEIRO" does not echo the member name ChequeParceiroBaixado, which
        /// is one place where the name and the Description diverge.
        /// </summary>
        [Category("#660066")]
        [Description("CHEQUE TERCEIRO")]
        ChequeParceiroBaixado = 2,

        [Category("#f4a8f4")]
        [Description("CHEQUE RECEBIDO")]
        ChequeParceiroRecebido = 3,

        /// <summary>
        /// This member, ChequeTrocoBaixado and AjusteEstoque have no label text. A list built from
        /// the labels shows blank entries for them unless they are filtered out.
        /// </summary>
        [Category("#fff8e4")]
        [Description("")]
        ChequeParceiroUtilizado = 4,

        [Category("#fff8e4")]
        [Description("")]
        ChequeTrocoBaixado = 5,

        [Category("#fff8e4")]
        [Description("CHEQUE-TROCO EMITIDO")]
        ChequeTrocoEmitido = 6,

        [Category("#fff8e4")]
        [Description("CHEQUE EMPRESA/CHEQUE-TROCO")]
        ChequeTrocoUtilizado = 7,

        /// <summary>
        /// CartaFrete shares the colour #e6e6fa with ContraValeRecebido, so the colour alone does
        /// not identify a kind.
        /// </summary>
        [Category("#e6e6fa")]
        [Description("CARTA-FRETE")]
        CartaFrete = 8,

        /// <summary>
        /// CartaFreteSaldo is labelled as a used carta-frete rather than as a balance.
        /// </summary>
        [Category("#fff8e4")]
        [Description("CARTA-FRETE UTILIZADA")]
        CartaFreteSaldo = 9,

        [Category("#fff8e4")]
        [Description("")]
        AjusteEstoque = 10,

        /// <summary>
        /// RecebimentoDinheiro displays as "DINHEIRO" and is one of the few kinds with a colour of
        /// its own.
        /// </summary>
        [Category("#71d892")]
        [Description("DINHEIRO")]
        RecebimentoDinheiro = 11,

        /// <summary>
        /// Requisicao has its own colour, while RequisicaoSaldo below uses the shared one.
        /// </summary>
        [Category("#800000")]
        [Description("REQUISIÇÃO")]
        Requisicao = 12,

        [Category("#fff8e4")]
        [Description("REQUISIÇÃO SALDO")]
        RequisicaoSaldo = 13,

        [Category("#fff8e4")]
        [Description("CONTRA-VALE EMITIDO")]
        ContraValeEmitido = 14,

        [Category("#e6e6fa")]
        [Description("CONTRA-VALE RECEBIDO")]
        ContraValeRecebido = 15,

        [Category("#fff8e4")]
        [Description("COMISSÃO")]
        Comissao = 16,

        [Category("#fff8e4")]
        [Description("TROCO DINHEIRO")]
        TrocoDinheiro = 17,

        /// <summary>
        /// BoletoFornecedor displays as "FORNECEDORES".
        /// </summary>
        [Category("#fff8e4")]
        [Description("FORNECEDORES")]
        BoletoFornecedor = 18,

        [Category("#fff8e4")]
        [Description("SALÁRIO A PAGAR")]
        SalarioPagar = 19,

        [Category("#fff8e4")]
        [Description("ADIANTAMENTO SALARIAL")]
        AdiantamentoSalarial = 20,

        [Category("#fff8e4")]
        [Description("DESPESA RECONHECIDA")]
        DespesaReconhecida = 21,

        [Category("#fff8e4")]
        [Description("PAGAMENTO DINHEIRO")]
        PagamentoDinheiro = 22,

        [Category("#fff8e4")]
        [Description("RECEBIMENTO CONTA CONCILIADA")]
        RecebimentoContaConciliadaDebito = 23,

        /// <summary>
        /// RecebimentoDiferencaPrecoVenda displays as "RECEBIMENTO DINHEIRO - RECEITAS", so
        /// searching the labels for words from its name finds nothing.
        /// </summary>
        [Category("#fff8e4")]
        [Description("RECEBIMENTO DINHEIRO - RECEITAS")]
        RecebimentoDiferencaPrecoVenda = 24,

        [Category("#fff8e4")]
        [Description("PAGAMENTO CONTA CONCILIADA")]
        PagamentoContaConciliadaCredito = 25,

        /// <summary>
        /// IPI and ICMSST appear here as Recolher and later as Recuperar (54 and 55). ICMS, PIS,
        /// COFINS and FCPST pair the same way. INSS and IRRF appear only as Recuperar.
        /// </summary>
        [Category("#fff8e4")]
        [Description("IPI A RECOLHER")]
        IPIRecolher = 26,

        [Category("#fff8e4")]
        [Description("ICMS SUBSTITUIÇÃO TRIBUTÁRIA A RECOLHER")]
        ICMSSTRecolher = 27,

        [Category("#fff8e4")]
        [Description("SEGURO OBRIGATÓRIO A PAGAR")]
        SeguroObrigatorioAPagar = 28,

        [Category("#fff8e4")]
        [Description("FRETE A PAGAR")]
        FreteAPagar = 29,

        [Category("#fff8e4")]
        [Description("EMPRESA A PAGAR")]
        EmpresaAPagar = 30,

        [Category("#fff8e4")]
        [Description("EMPRESA A RECEBER")]
        EmpresaAReceber = 31,

        [Category("#fff8e4")]
        [Description("PAGAMENTO GENÉRICO")]
        PagamentoGenerico = 32,

        [Category("#fff8e4")]
        [Description("RECEBIMENTO GENÉRICO")]
        RecebimentoGenerico = 33,

        [Category("#fff8e4")]
        [Description("TROCO DE SAÍDA")]
        TrocoSaida = 34,

        [Category("#fff8e4")]
        [Description("VALE BRINDE EMITIDO")]
        ValeBrindeEmitido = 35,

        /// <summary>
        /// ValeBrindeUtilizadoSaldo has its own colour, while ValeBrindeEmitido uses the shared
        /// one.
        /// </summary>
        [Category("#3e524b")]
        [Description("VALE BRINDE UTILIZADO")]
        ValeBrindeUtilizadoSaldo = 36,

        [Category("#fff8e4")]
        [Description("PAGAMENTO ANTECIPADO")]
        PagamentoAntecipado = 37,

        /// <summary>
        /// Cortesia is one of the few kinds with its own colour.
        /// </summary>
        [Category("#54455c")]
        [Description("CORTESIA")]
        Cortesia = 38,

        [Category("#fff8e4")]
        [Description("CRÉDITO RP")]
        CreditoRp = 39,

        [Category("#fff8e4")]
        [Description("PAGAMENTO ANTECIPADO SALDO")]
        PagamentoAntecipadoSaldo = 40,

        [Category("#fff8e4")]
        [Description("PRAZO (CARTA-FRETE)")]
        PrazoCartaFrete = 41,

        [Category("#fff8e4")]
        [Description("USO E CONSUMO")]
        UsoConsumo = 42,

        [Category("#fff8e4")]
        [Description("CRM EMITIDO")]
        CRMEmitido = 43,

        [Category("#fff8e4")]
        [Description("CRM UTILIZADO")]
        CRMUtilizado = 44,

        [Category("#fff8e4")]
        [Description("AFERIÇÃO")]
        Afericao = 45,

        /// <summary>
        /// Values 46 to 53 come in receive and pay pairs between companies. The word order differs
        /// within each pair, as in RequisicaoOutraEmpresaReceber versus
        /// RequisicaoPagarOutraEmpresa, so names must be matched exactly.
        /// </summary>
        [Category("#fff8e4")]
        [Description("REQUISIÇÃO RECEBER OUTRA EMPRESA")]
        RequisicaoOutraEmpresaReceber = 46,

        [Category("#fff8e4")]
        [Description("REQUISIÇÃO PAGAR OUTRA EMPRESA")]
        RequisicaoPagarOutraEmpresa = 47,

        [Category("#fff8e4")]
        [Description("CONTRA-VALE RECEBER OUTRA EMPRESA")]
        ContraValeOutraEmpresaReceber = 48,

        [Category("#fff8e4")]
        [Description("CONTRA-VALE PAGAR OUTRA EMPRESA")]
        ContraValePagarOutraEmpresa = 49,

        [Category("#fff8e4")]
        [Description("CARTA FRETE RECEBER OUTRA EMPRESA")]
        CartaFreteOutraEmpresaReceber = 50,

        [Category("#fff8e4")]
        [Description("CARTA FRETE PAGAR OUTRA EMPRESA")]
        CartaFretePagarOutraEmpresa = 51,

        [Category("#fff8e4")]
        [Description("VALE BRINDE RECEBER OUTRA EMPRESA")]
        ValeBrindeOutraEmpresaReceber = 52,

        [Category("#fff8e4")]
        [Description("VALE BRINDE PAGAR OUTRA EMPRESA")]
        ValeBrindePagarOutraEmpresa = 53,

        [Category("#fff8e4")]
        [Description("IPI A RECUPERAR")]
        IPIRecuperar = 54,

        [Category("#fff8e4")]
        [Description("ICMS SUBSTITUIÇÃO TRIBUTÁRIA A RECUPERAR")]
        ICMSSTRecuperar = 55,

        [Category("#fff8e4")]
        [Description("ICMS A RECUPERAR")]
        ICMSRecuperar = 56,

        [Category("#fff8e4")]
        [Description("PIS A RECUPERAR")]
        PISRecuperar = 57,

        [Category("#fff8e4")]
        [Description("COFINS A RECUPERAR")]
        COFINSRecuperar = 58,

        [Category("#fff8e4")]
        [Description("INSS A RECUPERAR")]
        INSSRecuperar = 59,

        [Category("#fff8e4")]
        [Description("IRRF A RECUPERAR")]
        IRRFRecuperar = 60,

        [Category("#fff8e4")]
        [Description("ICMS A RECOLHER")]
        ICMSRecolher = 61,

        [Category("#fff8e4")]
        [Description("PIS A RECOLHER")]
        PISRecolher = 62,

        [Category("#fff8e4")]
        [Description("COFINS A RECOLHER")]
        COFINSRecolher = 63,

        [Category("#fff8e4")]
        [Description("CHEQUE TERCEIRO TROCO")]
        ChequeTerceiroTroco = 64,

        [Category("#fff8e4")]
        [Description("FCP SUBSTITUIÇÃO TRIBUTÁRIA A RECUPERAR")]
        FCPSTRecuperar = 65,

        [Category("#fff8e4")]
        [Description("FCP SUBSTITUIÇÃO TRIBUTÁRIA A RECOLHER")]
        FCPSTRecolher = 66,

        [Category("#fff8e4")]
        [Description("RECEBIMENTO DEPÓSITO")]
        DepositoEntrada = 67,

        [Category("#fff8e4")]
        [Description("TROCO DEPÓSITO")]
        DepositoSaida = 68,

        /// <summary>
        /// This pairs the same way as 46 to 53, except that the receive member is named
        /// PagamentoAntecipadoEmpresaReceber, without "Outra".
        /// </summary>
        [Category("#fff8e4")]
        [Description("PAGAMENTO ANTECIPADO RECEBER OUTRA EMPRESA")]
        PagamentoAntecipadoEmpresaReceber = 69,

        [Category("#fff8e4")]
        [Description("PAGAMENTO ANTECIPADO PAGAR OUTRA EMPRESA")]
        PagamentoAntecipadoPagarOutraEmpresa = 70,

        [Category("#fff8e4")]
        [Description("RECEBIMENTO MERCADO PAGO")]
        RecebimentoMercadoPago = 71,

        /// <summary>
        /// RecebimentoCashBackMeuPosto holds 72, the highest value. A new kind that takes 73 keeps
        /// the range contiguous.
        /// </summary>
        [Category("#fff8e4")]
        [Description("CASHBACK MP")]
        RecebimentoCashBackMeuPosto = 72
    }
}
