/*
 * Holds the state and navigation helpers shared by view models: a busy flag with its negation, an
 * optional clear command, a return target after an error, and a PropertyChanged event. Navegar
 * builds a view model by reflection and creates its page from the view model's Page type. It can
 * install a header title view, then binds the page and pushes it on the main page's navigation
 * stack. The error helpers wrap a message in DadosExcecao and navigate to MensagemErroViewModel,
 * whose OK command uses ViewRetornoErro to choose where to go.
 */
using TorsaFen.Meta.Excecao;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel
{
    public abstract class AViewModelBase
    {
        public Boolean IsBusy { get; set; }
        public Boolean IsNotBusy { get { return !this.IsBusy; } }

        /// <summary>
        /// When left null, Navegar clears the image of the header's clear button on this view
        /// model's page.
        /// </summary>
        public ICommand ComandoLimpar { get; set; }
        /// <summary>
        /// Set by MostrarMensagemErro and read by MensagemErroViewModel to choose the screen shown
        /// after OK.
        /// </summary>
        public Type ViewRetornoErro { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// viewModel must derive from AViewModel and have a constructor matching
        /// parametrosConstrutor; the as cast otherwise gives null. A new view model and a new page
        /// are created on every call.
        /// </summary>
        protected async Task<AViewModelBase> Navegar(Type viewModel, Boolean carregarTitulo, params object[] parametrosConstrutor)
        {
            AViewModel viewModelCriada;

            // A null or empty array selects the parameterless constructor. For example,
            // Navegar(typeof(X), false) binds to this overload with an empty params array.
            if (parametrosConstrutor != null && parametrosConstrutor.Length > 0)
            {
                viewModelCriada = (Activator.CreateInstance(viewModel, parametrosConstrutor) as AViewModel);
            }
            else
            {
                viewModelCriada = (Activator.CreateInstance(viewModel) as AViewModel);
            }

            Page page = (Activator.CreateInstance(viewModelCriada.Page) as Page); //Cria Page

            //Configura Titulo
            if (carregarTitulo && NavigationPage.GetTitleView(page) == null)
            {
                var header = new TorsaFen.View.Base.Header();

                //Ajusta margin que estava incorreto para Iso
                if (Device.RuntimePlatform == Device.iOS)
                {
                    header.Logo.Margin = new Thickness(0, 0, 0, 0);
                }

                if (viewModelCriada.ComandoLimpar == null)
                {
                    header.BtnLimpar.ImageSource = null;
                }

                // Only the header's Menu element becomes the title view, not the whole header.
                NavigationPage.SetTitleView(page, header.Menu);
            }

            // Bound before the push, so the page is shown with its view model already set.
            page.BindingContext = viewModelCriada;
            await Application.Current.MainPage.Navigation.PushAsync(page);
            return viewModelCriada;
        }

        /// <summary>
        /// Shorthand that always loads the header. A lone Boolean argument binds to the other
        /// overload, not to this one as a constructor parameter.
        /// </summary>
        protected async Task<AViewModelBase> Navegar(Type viewModel, params object[] parametrosConstrutor)
        {
            return await this.Navegar(viewModel, true, parametrosConstrutor);
        }

        protected async Task VoltarAnterior()
        {
            await Application.Current.MainPage.Navigation.PopAsync();            
        }

        protected async Task<AViewModelBase> VoltarAnteriorRetornandoViewModel()
        {
            await Application.Current.MainPage.Navigation.PopAsync();
            // After the pop, the last stack entry is the page now shown. Returns null if the stack
            // is empty or its binding context is not an AViewModelBase.
            if (Application.Current.MainPage.Navigation.NavigationStack != null && Application.Current.MainPage.Navigation.NavigationStack.Count > 0)
            {
                return Application.Current.MainPage.Navigation.NavigationStack.Last().BindingContext as AViewModelBase;
            }
            return null;
        }

        protected async Task MostrarMensagemErroEVoltarTelaAnterior(Exception ex)
        {

            var mensagemExcecao = new DadosExcecao() { Mensagem = ex.Message };
            // Despite the name, this pushes the error page; going back happens when its OK command
            // runs with no ViewRetornoErro set.
            await Navegar(typeof(MensagemErroViewModel), mensagemExcecao);
        }

        protected async Task MostrarMensagemErroEVoltarTelaAnterior(String mensagem)
        {

            var mensagemExcecao = new DadosExcecao() { Mensagem = mensagem };
            await Navegar(typeof(MensagemErroViewModel), mensagemExcecao);
        }

        protected async Task MostrarMensagemErro(Type viewRetornoErro, String mensagem)
        {

            var mensagemExcecao = new DadosExcecao() { Mensagem = mensagem };
            var viewModel = await Navegar(typeof(MensagemErroViewModel), mensagemExcecao);
            // Assigned after the push, while the error page is already showing; it is read only
            // when OK is pressed.
            viewModel.ViewRetornoErro = viewRetornoErro;
        }
    }
}
