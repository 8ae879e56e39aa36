using TorsaFen.Dispositivo;
using TorsaFen.Meta.Utilitarios;

namespace TorsaFen.Droid
{
    /// <summary>
    /// Hands the message to the phone's mail app, which the user then sends.
    /// </summary>
    public class EmailEnvio : IEmailEnvio
    {
        public void EnviarEmail(string emailPara, string comCopia, string assunto, string corpoMensagem)
        {
            Aparelho.EnviarEmail(emailPara, comCopia, assunto, corpoMensagem);
        }
    }
}
