/*
 * Builds the menu once, in the constructor, as a fixed list of options that each pair a view model
 * type with a name, description and image. Its commands all open the next screen through the
 * inherited Navegar, which creates the view model and its page, adds the header and pushes the
 * page. The option command takes the view model type from the tapped item. The about and
 * configuration commands always open the same types.
 */
using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.Modelo;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel
{
    /// <summary>
    /// Main notifications menu; each option names the view model Navegar opens.
    /// </summary>
    public class NotificacoesViewModel : AViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// The setter raises no change notification. The constructor fills the backing field
        /// directly, before Navegar binds the page.
        /// </summary>
        public ObservableCollection<OpcaoMenuPrincipal> OpcoesMenuPrincipal
        {
            get
            {
                return this.opcoesMenuPrincipal;
            }
            set
            {
                this.opcoesMenuPrincipal = value;
            }
        }

        private ObservableCollection<OpcaoMenuPrincipal> opcoesMenuPrincipal;

        public Command ComandoMostraOpcao { get; }
        public Command ComandoMostraConfiguracao { get; }
        public Command ComandoMostraSobre { get; }

        public NotificacoesViewModel() : base(typeof(TorsaFen.Meta.View.NotificacoesPage))
        {
            // Each handler takes an Object parameter. ExecuteMostrarOpcao treats it as the tapped
            // option, while the about and configuration handlers ignore it.
            ComandoMostraOpcao = new Command(this.ExecuteMostrarOpcao);
            ComandoMostraSobre = new Command(this.ExecuteMostrarSobre);
            this.ComandoMostraConfiguracao = new Command(this.ExecuteMostrarConfiguracao);

            opcoesMenuPrincipal = new ObservableCollection<OpcaoMenuPrincipal>();
            // Order of these entries is the order shown in the menu; each ViewModel type needs a
            // parameterless constructor for Navegar.
            opcoesMenuPrincipal.Add(new OpcaoMenuPrincipal() { ViewModel = typeof(ContasAPagarViewModel), Nome = "Contas a Pagar", Descricao = "Informações de Contas a Pagar", CaminhoImagem = "contasPagar.png" });
            opcoesMenuPrincipal.Add(new OpcaoMenuPrincipal() { ViewModel = typeof(Meta.ViewModel.Notificacoes.AfericaoViewModel), Nome = "Aferições", Descricao = "Aferições Realizadas", CaminhoImagem = "afericao.png" });
            opcoesMenuPrincipal.Add(new OpcaoMenuPrincipal() { ViewModel = typeof(Meta.ViewModel.Notificacoes.EstoqueMinimoViewModel), Nome = "Estoque Mínimo de Combustível", Descricao = "Combustíveis com Estoque Baixo", CaminhoImagem = "estoqueMinimo.png" });
            opcoesMenuPrincipal.Add(new OpcaoMenuPrincipal() { ViewModel = typeof(Meta.ViewModel.Notificacoes.TrocaPrecoViewModel), Nome = "Troca de Preço", Descricao = "Trocas de preço realizadas pelo Meta Pista", CaminhoImagem = "trocaPrecoCombustivel.png" });
        }

        private async void ExecuteMostrarOpcao(Object s)
        {
            // The bound parameter must be an OpcaoMenuPrincipal; anything else makes opcao null
            // and navigation throws.
            OpcaoMenuPrincipal opcao = s as OpcaoMenuPrincipal;
            // Opens the option directly without ValidarPermissaoDeAcesso.
            await this.Navegar(opcao.ViewModel);
        }
        /// <summary>
        /// Navegar is called with no constructor arguments, so SobreViewModel needs a parameterless
        /// constructor and gets the header title view.
        /// </summary>
        private async void ExecuteMostrarSobre(Object s)
        {
            Type viewModelSobre = typeof(SobreViewModel);
            await this.Navegar(viewModelSobre);
        }

        /// <summary>
        /// A new ConfiguracaoViewModel is created on every tap, and its constructor reloads the
        /// stored tax number list, so each visit shows the current stored values.
        /// </summary>
        private async void ExecuteMostrarConfiguracao(Object s)
        {
            Type viewModelConfiguracao = typeof(ConfiguracaoViewModel);
            await this.Navegar(viewModelConfiguracao);
        }
    }
}
