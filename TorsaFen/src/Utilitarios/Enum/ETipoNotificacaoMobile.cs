/*
 * Bit flags for mobile notification kinds, held in a long. For example, Afericoes | TrocaPreco =
 * 33.
 */
using System;

namespace TorsaFen.Meta.Utilitarios.Enum
{
    [Flags]
    public enum ETipoNotificacaoMobile : long
    {
        None = 0,
        Afericoes = 1,
        EstoqueMinimo = 2,
        ContasPagar = 16,
        TrocaPreco = 32
    }
}
