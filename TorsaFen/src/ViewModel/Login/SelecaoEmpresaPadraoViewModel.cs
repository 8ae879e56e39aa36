/*
 * Lets the user pick one company when the login returned several. LoginViewModel navigates here
 * and calls CarregarEmpresas with the flattened list. Tapping a company runs
 * EventoSelecionarEmpresa through ComandoSelecionarEmpresa. It uses the Usuario attached to that
 * company to validate the license, load the profile, store the logged user and open the main
 * screen. A company without a user sends the app back to the login page instead.
 */
using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.Cliente;
using TorsaFen.Meta.Excecao;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.View.Login;
using TorsaFen.Meta.View.Principal;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Login
{
    public class SelecaoEmpresaPadraoViewModel : AViewModel
    {

        #region :: Variaveis
        /// <summary>
        /// Created in the constructor, so CarregarEmpresas can add to it before anything assigns
        /// Empresas.
        /// </summary>
        private ObservableCollection<Empresa> empresas;
        #endregion :: Variaveis

        #region :: Buscas
        public ICommand ComandoSelecionarEmpresa { get; set; }

        public ObservableCollection<Empresa> Empresas
        {
            get { return empresas; }
            set { empresas = value; }
        }

        #endregion :: Buscas

        public SelecaoEmpresaPadraoViewModel() : base(typeof(SelecaoEmpresaPadraoPage))
        {
            empresas = new ObservableCollection<Empresa>();

            ComandoSelecionarEmpresa = new Command<Empresa>(EventoSelecionarEmpresa);
        }

        /// <summary>
        /// Casts each IEmpresa to Empresa; an item of another type throws InvalidCastException,
        /// which is shown as an error, and items added before it stay in the list.
        /// </summary>
        public async void CarregarEmpresas(IList<IEmpresa> todasEmpresas)
        {
            try
            {
                foreach (Empresa emp in todasEmpresas)
                {
                    this.Empresas.Add(emp);
                }
                // Raised once after all adds, so the bound list refreshes a single time.
                this.OnPropertyChanged(nameof(Empresas));
            }
            catch (Exception e)
            {
                string mensagem = $"Ocorreu um erro ao carregar as empresas. Por favor, entre em contato com o Suporte da Orbis Sistemas.\nMotivo: {e.Message}";
                await this.MostrarMensagemErro(typeof(LoginViewModel), mensagem);
            }
        }

        /// <summary>
        /// Command handler, so async void with its own catches; the tapped company arrives as the
        /// command parameter.
        /// </summary>
        private async void EventoSelecionarEmpresa(Empresa empresa)
        {
            try
            {
                AlterarStatusBotaoParaAguardando(true);
                NavigationPage navigationeRedirecionar = null;
                // The selected company carries the user it came from; without one there is nobody
                // to log in, so the app returns to the login page.
                if(empresa.Usuario != null)
                {
                    await App.ValidarLicenca(empresa);
                    empresa.Usuario.Empresa = (Empresa)empresa;
                    // The user is stored here, and stored again below after profile and last-login
                    // date are filled, so the final saved copy holds both.
                    ArquivosSistema.Instancia.GerarUsuarioLogado(empresa.Usuario);
                    empresa.Usuario.Perfil = await FactoryClienteRest.Instancia.Login.ObterPerfilUsuarioLogado(empresa.Usuario);
                    if (string.IsNullOrEmpty(empresa.Usuario.DataUltimoLogin))
                    {
                        empresa.Usuario.DataUltimoLogin = DateTime.Today.ToString("yyyy-MM-dd");
                    }
                    ArquivosSistema.Instancia.GerarUsuarioLogado(empresa.Usuario);
                    navigationeRedirecionar = new NavigationPage(new MainPage());
                }
                else
                {
                    navigationeRedirecionar = new NavigationPage(new LoginPage());
                }
                // Both branches get the same bar colors before the new page replaces MainPage.
                navigationeRedirecionar.BarTextColor = Color.White;
                navigationeRedirecionar.BarBackgroundColor = Color.FromHex("#008BD7");
                Application.Current.MainPage = navigationeRedirecionar;
            }
            catch (LicencaInvalidaMetaException licencaEx)
            {
                // An invalid license only shows its message; the user stays on the selection page
                // and can pick another company.
                await Application.Current.MainPage.DisplayAlert("Informação", licencaEx.Message, "ENTENDI");
            }
            catch (Exception ex)
            {
                string mensagem = $"Ocorreu um erro ao selecionar a empresa. Por favor, entre em contato com o Suporte da Orbis Sistemas.\nMotivo: {ex.Message}";
                await this.MostrarMensagemErroEVoltarTelaAnterior(mensagem);
            }
            finally
            {
                // Restores the button after every outcome, including a license error.
                AlterarStatusBotaoParaAguardando(false);
            }

        }
    }
}
