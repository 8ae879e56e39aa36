using Com.OneSignal;
using TorsaFen.Dispositivo;
using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.Plataforma;
using Xamarin.Forms;

namespace TorsaFen.Droid
{
    /// <summary>
    /// The app's main activity. OnCreate runs on the main thread of the phone.
    /// </summary>
    public class MainActivity
    {
        public void OnCreate()
        {
            Aparelho.IniciarForms();

            // Before new App(): its constructor already reads the stored files.
            App.InformacoesPlataforma = new InformacoesPlataforma
            {
                Arquivo = new ArquivoTexto(Aparelho.Pasta),
                Email = new EmailEnvio(),
                MediaService = new MediaService()
            };

            DependencyService.Register<IPhotoPickerService, PhotoPickerService>();

            LoadApplication(new App());

            // The push service hands the device its ids: the token is kept for the registration
            // on the server.
            OneSignal.Current.IdsAvailable((idUsuario, tokenPush) => ArquivosSistema.Instancia.Banco.RepositorioDispositivo.RegistrarDispositivoLocal(tokenPush));
        }

        private void LoadApplication(Application aplicacao)
        {
            Aparelho.CarregarAplicacao(aplicacao);
        }
    }
}
