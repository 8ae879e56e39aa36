/*
 * Refreshes the logged-in user's messages on the home screen at a set interval. Each StartJob run
 * calls AtualizarMensagens, which acts only while MainPage is the current page of the root
 * NavigationPage. It then fetches the user's messages from the REST client and passes them to the
 * HomeViewModel bound to the HomePage.
 */
using Matcha.BackgroundService;
using Xamarin.Forms;
using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.Cliente;
using TorsaFen.Meta.View.Principal;
using TorsaFen.Meta.ViewModel.Principal;
using System.Threading.Tasks;
using System;


namespace TorsaFen.Meta.Util
{
    public class BackgroundService : IPeriodicTask
    {
        public TimeSpan Interval { get; set; }

        /// <summary>
        /// The interval is the seconds count as a TimeSpan, e.g. 30 gives 00:00:30.
        /// </summary>
        public BackgroundService(int seconds)
        {
            Interval = TimeSpan.FromSeconds(seconds);
        }

        public async Task<bool> StartJob()
        {
            await AtualizarMensagens();
            return true; //keep true for continuous job
        }  

        private async Task AtualizarMensagens()
        {
            try
            {
                var nav = Application.Current.MainPage as NavigationPage;

                if (nav.CurrentPage is MainPage)
                {
                    var homePage = (nav.CurrentPage as MainPage).NavegacaoPrincipal.CurrentPage as HomePage;
                    var viewModel = homePage.BindingContext as HomeViewModel;
                    var usuario = ArquivosSistema.Instancia.ObterUsuarioLogado(true);

                    // With no user, or an Id of 0 or below, nothing is fetched and the home
                    // messages stay as they were.
                    if (usuario != null && (usuario.Id > 0))
                    {
                        var listaMensagens = await FactoryClienteRest.Instancia.Login.ObterMensagemUsuario(usuario.Id, usuario.Empresa.IdEmpresa);
                        viewModel.AtualizarMensagem(listaMensagens);
                    }
                }

            }
            catch (Exception ex)
            {
                // The error is only written to the console, so a failed run still lets StartJob
                // return true.
                System.Console.WriteLine("ERRO AO CONSULTAS AS MENSAGENS. MOTIVO: " + ex.Message);
            }
        }
    }
}
