/*
 * Backs the error page. It holds the message data and, on OK, goes back, resets to the login page,
 * or opens the view model type set in ViewRetornoErro.
 */
using TorsaFen.Meta.Excecao;
using TorsaFen.Meta.View;
using TorsaFen.Meta.View.Login;
using TorsaFen.Meta.ViewModel.Login;
using System;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel
{
    public class MensagemErroViewModel : AViewModel
    {
        public Command ComandoOk { get; set; }
        public String IPConexaoGlobal { get; set; }

        public DadosExcecao Dados { get; set; }

        public MensagemErroViewModel(DadosExcecao dados) : base(typeof(MensagemErroPage))
        {
            this.Dados = dados;
            this.ComandoOk = new Command(this.ExecuteOk);
        }

        private async void ExecuteOk()
        {
            if (this.ViewRetornoErro == null)
            {
                // With no return target, the error page is popped off the stack.
                await this.VoltarAnterior();
            }
            else if (this.ViewRetornoErro == typeof(LoginViewModel))
            {
                // Login is loaded through App.CarregarNavigationPage, not pushed like the other
                // targets.
                App.CarregarNavigationPage(new LoginPage());
            }
            else
            {
                await this.Navegar(this.ViewRetornoErro);
            }
        }
    }
}
