/*
 * Gives view models a page type, a busy flag raised with change notifications, and an access check
 * to run before opening a feature. The check reads the action tied to a view model type and looks
 * it up in the logged-in user's profile. It then allows the action, asks for a password in a
 * popup, or shows a refusal alert. Callers should open the target only on true; false means either
 * refusal or that the password popup is now showing.
 */
using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.Excecao;
using TorsaFen.Meta.Modelo.CustomAttributes;
using TorsaFen.Meta.Modelo.Enumeradores;
using TorsaFen.Meta.View.Perfil;
using TorsaFen.Meta.ViewModel.Login;
using Rg.Plugins.Popup.Services;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel
{
    public abstract class AViewModel : AViewModelBase, INotifyPropertyChanged
    {
        /// <summary>
        /// Type of the Xamarin.Forms Page that Navegar creates through Activator and binds to this
        /// view model, so it needs a parameterless constructor.
        /// </summary>
        public Type Page { get; }

        public AViewModel(Type page) 
        {
            Page = page;
            // Starts in the not-busy state, so IsNotBusy reads true from the first binding.
            this.AlterarStatusBotaoParaAguardando(false);
        }

        protected void AlterarStatusBotaoParaAguardando(Boolean exibirAguardando) 
        {
            this.IsBusy = exibirAguardando;
            // Both names are raised because IsNotBusy is computed from IsBusy and has no
            // notification of its own.
            this.OnPropertyChanged("IsBusy");
            this.OnPropertyChanged("IsNotBusy");
        }

        protected async Task<Boolean> ValidarPermissaoDeAcesso(Type viewModel) 
        {
            try
            {
                EAcaoTalleVex acao = viewModel.GetTypeAcao();
                if (!EAcaoTalleVex.None.Equals(acao))
                {
                    Modelo.IUsuario usuarioLogado = ArquivosSistema.Instancia.ObterUsuarioLogado();
                    // A null Perfil list is handled like a profile with no matching entry and
                    // leads to the refusal path.
                    var perfilAcao = (usuarioLogado.Perfil == null ? null : usuarioLogado.Perfil.FirstOrDefault(x => x.Acao == acao));
                    if (perfilAcao == null)
                    {
                        // Thrown only to reach the catch below, which shows the refusal alert and
                        // returns false.
                        throw new UsuarioSemPermissaoMetaException();
                    }
                    else if (perfilAcao.Senha)
                    {
                        await PopupNavigation.Instance.PushAsync(new SenhaPerfilAcessoPage()
                        {
                            BindingContext = new SenhaPerfilAcessoViewModel()
                            {
                                Acao = acao,
                                UsuarioLogado = usuarioLogado,
                                TypeViewModelExecutar = viewModel
                            }
                        });
                        // False stops the caller here; the popup's view model receives the action,
                        // the user and the target view model type.
                        return false;
                    }
                    return true;
                }
                else
                {
                    // Types whose action is None need no permission.
                    return true;
                }
            }
            catch (UsuarioSemPermissaoMetaException)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Perfil de Acesso", "Desculpe, você não tem permissão para acessar esta funcionalidade!", "Entendi");
            }
            // Reached only after the refusal alert, because every branch of the try returns; other
            // exceptions propagate to the caller.
            return false;
        }
    }
}
