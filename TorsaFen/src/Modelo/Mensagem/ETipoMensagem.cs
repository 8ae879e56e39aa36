/*
 * Message types; AprovacaoLancamento, value 0, is the only one defined.
 */
namespace TorsaFen.Meta.Modelo.Mensagem
{
    public enum ETipoMensagem
    {
        AprovacaoLancamento = 0
    }
}
