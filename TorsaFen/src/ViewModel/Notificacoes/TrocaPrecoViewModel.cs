/*
 * Loads the TrocaPreco notifications stored for the logged-in user's company and lets the user
 * delete one or all of them after a Sim/Não confirmation. Unlike the CNPJ-keyed aferição and
 * EstoqueMinimo screens, reads and deletes here are keyed by Empresa.IdEmpresa. The repository
 * call is awaited before the collection changes, so a failed delete leaves the list as shown.
 */
using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Modelo.Notificacoes;
using TorsaFen.Meta.View.Notificacoes;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Notificacoes
{
    public class TrocaPrecoViewModel : AViewModel
    {

        public ObservableCollection<TrocaPrecoDetalhe> TrocaPreco { get; set; }
        public Command<TrocaPrecoDetalhe> ComandoRemover { get; }

        public TrocaPrecoViewModel() : base(typeof(NotificacaoTrocaPrecoPage))
        {
            // Created before the async void load so its Add calls have a target; rows appear after
            // the constructor returns.
            TrocaPreco = new ObservableCollection<TrocaPrecoDetalhe>();
            PegarNotificacoes();
            ComandoRemover = new Command<TrocaPrecoDetalhe>(Remover);
            ComandoLimpar = new Command(Limpar);
        }

        private async void PegarNotificacoes()
        {
            try
            {
                var usuario = ArquivosSistema.Instancia.ObterUsuarioLogado(false);
                // Notifications are selected by IdEmpresa, and the logged-in user is looked up
                // afresh on each call.
                foreach (TrocaPrecoDetalhe item in await ArquivosSistema.Instancia.Banco.RepositorioTrocaPreco.TodosImp(usuario.Empresa.IdEmpresa))
                {
                    TrocaPreco.Add(item);
                }
                OnPropertyChanged("TrocaPreco");
            }
            catch (Exception e)
            {
                await MostrarMensagemErroEVoltarTelaAnterior(e);
            }
        }

        private async void Limpar()
        {

            try
            {
                // Nothing listed means no dialog and no repository call.
                if (TrocaPreco != null && TrocaPreco.Count > 0)
                {
                    if (await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Notificação",
                        "Deseja remover todos os itens?", "Sim", "Não"))
                    {
                        var usuario = ArquivosSistema.Instancia.ObterUsuarioLogado(false);
                        // Keyed by the same IdEmpresa as the load above.
                        await ArquivosSistema.Instancia.Banco.RepositorioTrocaPreco.RemoverTodos(usuario.Empresa.IdEmpresa);
                        TrocaPreco.Clear();
                    }
                }
            }
            catch (Exception e)
            {

                await MostrarMensagemErroEVoltarTelaAnterior(e);
            }
        }

        private async void Remover(TrocaPrecoDetalhe trocaPreco)
        {

            try
            {
                if (await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Notificação",
                    "Deseja apagar a notificação?", "Sim", "Não"))
                {
                    // A null IdNotificacao is sent as 0.
                    await ArquivosSistema.Instancia.Banco.RepositorioTrocaPreco.RemoverDetalhe(trocaPreco.IdNotificacao.GetValueOrDefault());
                    // Runs only after the delete completes; an exception skips it and goes to the
                    // catch.
                    TrocaPreco.Remove(trocaPreco);
                }
            }
            catch (Exception e)
            {
                await MostrarMensagemErroEVoltarTelaAnterior(e);
            }
        }

    }
}
