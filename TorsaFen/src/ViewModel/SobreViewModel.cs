/*
 * Shows an about screen whose command emails the text from ArquivoInformacoes.TextoLog to the
 * address bound to Email, with an empty second argument and a fixed subject.
 */
using System.Resources;
using TorsaFen.Meta.Utilitarios;
using TorsaFen.Meta.View;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel
{
    public class SobreViewModel : AViewModel
    {
        public string Email { get; set; }

        public Command ComandoEnviarPorEmail { get; set; }

        public SobreViewModel() : base(typeof(SobrePage))
        {
            ComandoEnviarPorEmail = new Command(Compartilhar);
        }

        private void Compartilhar()
        {
            var texto = ArquivoInformacoes.TextoLog();
            App.InformacoesPlataforma.Email.EnviarEmail(Email, "", "Informações TalleVex",texto);
        }
    }
}
