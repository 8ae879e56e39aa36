/*
 * Classifies merchandise kinds, numbered 0 to 9, each with an uppercase DescriptionAttribute
 * label.
 */
using System.ComponentModel;

namespace TorsaFen.Meta.Modelo.Enumeradores
{
    public enum ETipoMercadoria
    {
        /// <summary>
        /// Nenhum is -1 and has no label. Because of that, an unassigned field holds 0 and reads as
        /// Produto, not as Nenhum.
        /// </summary>
        Nenhum = -1,

        [Description("PRODUTO")]
        Produto = 0,

        [Description("COMBUSTÍVEL")]
        Combustivel = 1,

        [Description("SERVIÇO")]
        Servico = 2,

        [Description("COMPLEMENTO")]
        Complemento = 3,

        [Description("COMBO/KIT")]
        ComboKit = 4,

        [Description("COMPOSTO")]
        Composto = 5,

        [Description("BEM")]
        Bem = 6,

        [Description("GRADE")]
        ProdutoGrade = 7,

        [Description("GRADE FILHO")]
        ProdutoGradeFilho = 8,

        [Description("PIZZA")]
        Pizza = 9
    }
}
