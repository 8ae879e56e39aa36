/*
 * Backs the side menu. It holds menu options appended through CarregarMenus and commands for
 * logging out, showing the about screen, switching company and choosing a menu entry. Logging out
 * and confirming a company both reset navigation by replacing Application.Current.MainPage with a
 * new NavigationPage that has the same bar colours. Logging out first stores null as the logged-in
 * user, and confirming a company first stores the user with that company. ExecuteTrocarEmpresa
 * fetches the active companies and hands them to the selection screen.
 */
using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.Cliente;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Modelo.Enumeradores;
using TorsaFen.Meta.View.Login;
using TorsaFen.Meta.View.Principal;
using TorsaFen.Meta.ViewModel.Login;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Principal
{
    public class MasterViewModel : AViewModel, INotifyPropertyChanged
    {
        #region Propriedades
        public Command ComandoSair { get; }
        public Command ComandoMostraSobre { get; }
        public Command ComandoTrocarEmpresa { get; }
        public Command<OpcaoMenuPrincipal> ComandoSelecionarMenu { get; set; }
        #endregion

        public ObservableCollection<OpcaoMenuPrincipal> OpcoesMenuPrincipal { get; set; }

        #region Construtor

        /// <summary>
        /// Reads the stored user, replaces its company and writes it back before building the new
        /// MainPage, so the rebuilt home screen reads the new company.
        /// </summary>
        public async Task CarregarEmpresaSelecionada(Empresa empresa)
        {
            await Task.Delay(100);
            var usuario = ArquivosSistema.Instancia.ObterUsuarioLogado();
            usuario.Empresa = empresa;
            ArquivosSistema.Instancia.GerarUsuarioLogado(usuario);
            NavigationPage novaHomePage = new NavigationPage(new MainPage());
            novaHomePage.BarTextColor = Color.White;
            novaHomePage.BarBackgroundColor = Color.FromHex("#008BD7");
            Xamarin.Forms.Application.Current.MainPage = novaHomePage;
        }

        /// <summary>
        /// Appends without clearing, so calling this twice lists every option twice.
        /// </summary>
        public void CarregarMenus(IList<OpcaoMenuPrincipal> opcoesMenuPrincipal)
        {
            foreach (var item in opcoesMenuPrincipal)
            {
                OpcoesMenuPrincipal.Add(item);
            }

            OnPropertyChanged("OpcoesMenuPrincipal");
        }

        public MasterViewModel() : base(typeof(MasterPage))
        {
            OpcoesMenuPrincipal = new ObservableCollection<OpcaoMenuPrincipal>();
            ComandoSair = new Command(ExecuteSair);
            ComandoMostraSobre = new Command(ExecuteMostrarSobre);
            ComandoTrocarEmpresa = new Command(ExecuteTrocarEmpresa);
            ComandoSelecionarMenu = new Command<OpcaoMenuPrincipal>(ExecutaSelecionarMenu);
        }

        #endregion

        #region Métodos de Eventos

        public void ExecuteSair()
        {
            // The stored user is replaced with null before the login page becomes the root.
            ArquivosSistema.Instancia.GerarUsuarioLogado(null);
            NavigationPage novaHomePage = new NavigationPage(new LoginPage());
            novaHomePage.BarTextColor = Color.White;
            novaHomePage.BarBackgroundColor = Color.FromHex("#008BD7");
            Xamarin.Forms.Application.Current.MainPage = novaHomePage;
        }

        public async void ExecuteTrocarEmpresa()
        {
            try
            {
                var usuario = ArquivosSistema.Instancia.ObterUsuarioLogado();

                // Companies are queried by the current company's CNPJ and the user's Id, and each
                // returned company gets the current user attached.
                var todasEmpresas = await FactoryClienteRest.Instancia.Empresa.ObterTodasEmpresasAtivas(usuario.Empresa.CNPJEmpresa, usuario.Id);

                foreach (var item in todasEmpresas)
                {
                    item.Usuario = usuario;
                }

                // Navegar returns the view model of the opened screen, which is cast so the
                // company list can be handed to it after navigation.
                var proxTela = await Navegar(typeof(SelecaoEmpresaPadraoViewModel)) as SelecaoEmpresaPadraoViewModel;
                proxTela.CarregarEmpresas(todasEmpresas);
            }
            catch (Exception ex)
            {
                await MostrarMensagemErroEVoltarTelaAnterior(ex);
            }
        }

        private async void ExecuteMostrarSobre(object s)
        {
            Type proximaTela = typeof(SobreViewModel);
            await Navegar(proximaTela);
        }

        /// <summary>
        /// An option with an Execute delegate runs it directly and skips the permission check. Any
        /// other option navigates to its view model only when ValidarPermissaoDeAcesso returns
        /// true.
        /// </summary>
        private async void ExecutaSelecionarMenu(OpcaoMenuPrincipal opcao)
        {
            try
            {
                if (opcao.Execute != null)
                {
                    opcao.Execute();
                }
                else if (await ValidarPermissaoDeAcesso(opcao.ViewModel))
                {
                    await Navegar(opcao.ViewModel);
                }
            }
            catch (Exception ex)
            {
                // Any failure in either path is shown as an alert instead of being thrown.
                await Application.Current.MainPage.DisplayAlert("Erro no Menu", ex.Message, "ENTENDI");
            }
        }

        #endregion
    }
}
