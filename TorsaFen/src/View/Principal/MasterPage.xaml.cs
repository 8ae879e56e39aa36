/*
 * Builds the side menu. After the XAML loads it binds a view model, fills a list of menu options
 * and hands the list to that view model. Each option either runs an action directly or names a
 * view-model type to open. The actions cover leaving, switching company and opening the portal in
 * the device. Options must be added before the final CarregarMenus call for the view model to
 * receive them.
 */
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.ViewModel;
using TorsaFen.Meta.ViewModel.Principal;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Principal
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MasterPage : ContentPage
    {
        public IList<OpcaoMenuPrincipal> OpcoesMenuPrincipal { get; set; }
        public MasterPage()
        {
            InitializeComponent();
            // Set after InitializeComponent but before the menu loader, which reads it back
            // through a cast.
            this.BindingContext = new MasterViewModel();

            // Created before the loader runs, since every option is appended to this list.
            this.OpcoesMenuPrincipal = new List<OpcaoMenuPrincipal>();

            CarregarMenusPeloPefil();
        }

        private void CarregarMenusPeloPefil()
        {
            // The lambdas below capture this instance, so each action calls the view model bound
            // here whenever the option is later run.
            var viewModel = this.BindingContext as MasterViewModel;
            #region Alterar para Menus
            // Action entries set Execute and leave ViewModel unset; the first two delegate to the
            // view model.
            this.OpcoesMenuPrincipal.Add(new OpcaoMenuPrincipal
            {
                Execute = () => viewModel.ExecuteSair(),
                Nome = "Sair",
                Descricao = "Sair do Sistemas",
                CaminhoImagem = "menu_sair.png"
            });
            this.OpcoesMenuPrincipal.Add(new OpcaoMenuPrincipal
            {
                Execute = () => viewModel.ExecuteTrocarEmpresa(),
                Nome = "Trocar Empresa",
                Descricao = "Trocar Empresa",
                CaminhoImagem = "menu_trocar_empresa.png"
            });
            // Navigation entries store a view-model type rather than an action; nothing is
            // instantiated here.
            this.OpcoesMenuPrincipal.Add(new OpcaoMenuPrincipal
            {
                ViewModel = typeof(ViewModel.Financeiro.AprovacaoLancamentoFiltroViewModel),
                Nome = "Aprovação de Lançamentos",
                Descricao = "Liberação dos lançamentos de despesas financeiras.",
                CaminhoImagem = "aprovacaoLancamentos.png"
            });
            this.OpcoesMenuPrincipal.Add(new OpcaoMenuPrincipal
            {
                ViewModel = typeof(ViewModel.Financeiro.LiberacaoCreditoFiltroViewModel),
                Nome = "Liberação de Crédito",
                Descricao = "Liberação de Crédito para Parceiros Prazo e Cheque.",
                CaminhoImagem = "clienteInadimplente.png"
            });
            this.OpcoesMenuPrincipal.Add(new OpcaoMenuPrincipal
            {
                ViewModel = typeof(ViewModel.NotificacoesViewModel),
                Nome = "Notificações",
                Descricao = "Notificações dos Itens Configurados",
                CaminhoImagem = "notificacaoIcon.png"
            });

            // Unlike the other actions, this one calls a method of the page rather than of the
            // view model.
            this.OpcoesMenuPrincipal.Add(new OpcaoMenuPrincipal
            {
                Execute = () => EventoAbrirPortalIxriVel(),
                Nome = "Portal",
                Descricao = "Acesso ao Portal de Clientes",
                CaminhoImagem = "portalMetaIcon.png"
            });

            this.OpcoesMenuPrincipal.Add(new OpcaoMenuPrincipal
            {
                ViewModel = typeof(ViewModel.RelatoriosViewModel),
                Nome = "Relatórios",
                Descricao = "Relatórios Disponíveis",
                CaminhoImagem = "biIcon.png"
            });

            this.OpcoesMenuPrincipal.Add(new OpcaoMenuPrincipal
            {
                ViewModel = typeof(ViewModel.Token.ListaTokenViewModel),
                Nome = "Token",
                Descricao = "Gerar Token para Liberação PDV",
                CaminhoImagem = "tokenIcon.png"
            });
            this.OpcoesMenuPrincipal.Add(new OpcaoMenuPrincipal
            {
                ViewModel = typeof(ViewModel.Posto.AlterarPrecosCombustiveisViewModel),
                Nome = "Troca Preço",
                Descricao = "Trocar Preço do Combustível",
                CaminhoImagem = "trocaPrecoCombustivel.png"
            });
            #endregion
            // Called last, so the view model receives all nine options as a reference to this
            // page's list.
            viewModel.CarregarMenus(this.OpcoesMenuPrincipal);
        }

        /// <summary>
        /// Hands a fixed absolute URI to Device.OpenUri, which asks the platform to open it outside
        /// the app.
        /// </summary>
        private void EventoAbrirPortalIxriVel()
        {
            Device.OpenUri(new Uri("http://portal-clientes.example"));
        }
    }
}
