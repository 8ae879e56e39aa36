/*
 * Sends one email given recipient, copy address, subject and body.
 */
namespace TorsaFen.Meta.Utilitarios
{
    public interface IEmailEnvio
    {
        void EnviarEmail(string emailPara, string comCopia, string assunto, string corpoMensagem);
    }
}
