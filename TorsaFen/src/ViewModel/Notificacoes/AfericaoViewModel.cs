/*
 * Lists the aferição notifications stored for the logged-in user's company, with a company list
 * headed by TODAS, and lets the user open one notification or clear them all. The constructor
 * reads the user once into Usuario, starts the notification load by CNPJ and the company load, and
 * binds the commands. Both loads are async void, so the constructor returns before they finish,
 * and each raises its own change notification. AfericaoDetalhesViewModel calls
 * CarregarTodasNotificacoes again after deleting an item.
 */
using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.Cliente;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.View.Notificacoes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Notificacoes
{
    public class AfericaoViewModel : AViewModel
    {
        private ObservableCollection<Empresa> empresas;
        private AfericaoDetalhe Afericao { get; set; }
        public Command<Empresa> ComandoSelecionarEmpresa { get; }
        public ObservableCollection<Empresa> Empresas { get => empresas; set => empresas = value; }
        /// <summary>
        /// Set only by CarregarEmpresas; the setter raises no change notification, so that method
        /// raises it by hand.
        /// </summary>
        public Empresa EmpresaSelecionada { get; set; }
        public ObservableCollection<AfericaoDetalhe> Afericoes { get; set; }
        public Command<AfericaoDetalhe> ComandoSelecionarAfericao { get; set; }
        /// <summary>
        /// Read by AfericaoDetalhesViewModel to reload this list for the same CNPJ.
        /// </summary>
        public IUsuario Usuario { get; set; }

        public AfericaoViewModel() : base(typeof(AfericaoPage))
        {
            Usuario = ArquivosSistema.Instancia.ObterUsuarioLogado(false);
            CarregarTodasNotificacoes(Usuario.Empresa.CNPJEmpresa);
            Afericao = new AfericaoDetalhe();
            ComandoLimpar = new Command(Limpar);
            ComandoSelecionarAfericao = new Command<AfericaoDetalhe>(EventoSelecionarAfericao);
            // Must exist before CarregarEmpresas runs, because that method calls Empresas.Clear()
            // before its first await.
            empresas = new ObservableCollection<Empresa>();
            CarregarEmpresas();
        }

        /// <summary>
        /// Replaces the whole collection with the repository's result for the given CNPJ, so the
        /// bound view needs the explicit notification to pick up the new instance.
        /// </summary>
        public async void CarregarTodasNotificacoes(string cnpj)
        {
            try
            {
                Afericoes = await ArquivosSistema.Instancia.Banco.RepositorioAfericao.TodosImp(cnpj);
                OnPropertyChanged("Afericoes");
            }
            catch (Exception e)
            {
                string mensagemErro = "Ocorreu um erro ao carregar todas as notificações de aferição. "
                                        + "Por favor, entre em contato com o Suporte da Orion Sistemas.\n"
                                        + "Motivo: " + e.Message;
                await MostrarMensagemErroEVoltarTelaAnterior(mensagemErro);
            }
        }
        private async void Limpar()
        {
            try
            {

                // With nothing listed, the confirmation dialog is skipped.
                if (Afericoes != null && Afericoes.Count > 0)
                {
                    if (await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Limpar Notificações",
                        "Deseja remover todos os itens?", "Ok", "Cancelar"))
                    {
                        // The stored rows are deleted first; if that throws, the on-screen list
                        // stays as it was.
                        await ArquivosSistema.Instancia.Banco.RepositorioAfericao.RemoverTodos(Usuario.Empresa.CNPJEmpresa);
                        Afericoes.Clear();
                    }
                }
            }
            catch (Exception e)
            {
                string mensagemErro = "Ocorreu um erro ao remover todas as aferições. "
                                        + "Por favor, entre em contato com o Suporte da Orion Sistemas.\n"
                                        + "Motivo: " + e.Message;
                await MostrarMensagemErroEVoltarTelaAnterior(mensagemErro);
            }
        }

        private async void CarregarEmpresas()
        {

            try
            {
                Empresas.Clear();

                IList<IEmpresa> empresas = await FactoryClienteRest.Instancia.Empresa.ObterTodasEmpresasAtivas(Usuario.Empresa.CNPJEmpresa,
                    Usuario.Id);

                // An entry labelled TODAS with an empty CNPJ goes at index 0 of the returned list,
                // so it becomes the default selection below.
                empresas.Insert(0, new Empresa { DescricaoEmpresa = "TODAS", CNPJEmpresa = "" });

                // Each IEmpresa is cast to Empresa; an element of another IEmpresa type throws
                // InvalidCastException into the catch.
                foreach (Empresa empresa in empresas)
                {
                    Empresas.Add(empresa);
                }

                // First always finds the TODAS entry, even when the service returns no companies.
                EmpresaSelecionada = Empresas.First();
                OnPropertyChanged("EmpresaSelecionada");

            }
            catch (Exception e)
            {
                string mensagemErro = "Ocorreu um erro ao carregar as Empresas. "
                                        + "Por favor, entre em contato com o Suporte da Orion Sistemas.\n"
                                        + "Motivo: " + e.Message;
                await MostrarMensagemErroEVoltarTelaAnterior(mensagemErro);
            }
        }

        private async void EventoSelecionarAfericao(AfericaoDetalhe afericao)
        {
            try
            {
                // The tapped item becomes parametros[0] of AfericaoDetalhesViewModel.
                await Navegar(typeof(AfericaoDetalhesViewModel), afericao);
            }
            catch (Exception e)
            {
                string mensagemErro = "Ocorreu um erro ao selecionar uma aferição. "
                                        + "Por favor, entre em contato com o Suporte da Orion Sistemas.\n"
                                        + "Motivo: " + e.Message;
                await MostrarMensagemErroEVoltarTelaAnterior(mensagemErro);
            }
        }
    }
}
