/*
 * Defines a Flags enum of partner kinds in which each named member is a single bit, so one value
 * can hold several kinds. For example, Cartao | Fornecedor is 2 + 16 = 18, and HasFlag tests each
 * bit. Description attributes hold the display labels. None is 0, which means no kind is set.
 */
using System;
using System.ComponentModel;

namespace TorsaFen.Meta.Modelo
{
    /// <summary>
    /// Tipos de parceiro de negócio
    /// </summary>
    [Flags]
    public enum ETipoParceiro
    {
        /// <summary>
        /// HasFlag(None) returns true for any value, so test for None by equality instead.
        /// </summary>
        [Description("")]
        None = 0,
        [Description("CARTÃO")]
        Cartao = 2,
        [Description("CHEQUE")]
        Cheque = 4,
        [Description("À PRAZO")]
        ClientePrazo = 1 << 3,
        [Description("FORNECEDOR")]
        Fornecedor = 1 << 4,
        [Description("FUNCIONÁRIO")]
        Funcionario = 1 << 5,
        [Description("MOTORISTA")]
        Motorista = 1 << 6,
        [Description("PRODUTOR RURAL")]
        ProdutorRural = 1 << 8,
        [Description("À VISTA")]
        ClienteVista = 1 << 10,
        [Description("TITULAR")]
        Titular = 1 << 11,
        [Description("DEPENDENTE")]
        Dependente = 1 << 12,
        [Description("EMPRESA")]
        Empresa = 1 << 13,
        [Description("REPRESENTANTE")]
        Representante = 1 << 14,
        [Description("CLIENTE META")]
        ClienteMeta = 1 << 15,
        [Description("CLIENTE RP")]
        ClienteRp = 1 << 16

    }
}
