/*
 * Identifies the application; TalleVex, value 0, is the only member.
 */
namespace TorsaFen.Meta.Modelo.Mensagem
{
    public enum ETipoAplicacao
    {
        TalleVex = 0       
    }
}
