/*
 * Loads the EstoqueMinimo notifications stored for the logged-in user's company into EtoqueMinimo
 * and lets the user delete one or all of them after a confirmation. Each deletion goes to the
 * local repository first and changes the bound collection only after it completes. A failure
 * therefore leaves the screen unchanged and goes to MostrarMensagemErroEVoltarTelaAnterior.
 */
using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.View.Notificacoes;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Notificacoes
{
    public class EstoqueMinimoViewModel : AViewModel
    {
        public ObservableCollection<EstoqueMinimoDetalhe> EtoqueMinimo { get; set; }
        public Command<EstoqueMinimoDetalhe> ComandoRemover { get; }

        public EstoqueMinimoViewModel() : base(typeof(EstoqueMinimoPage))
        {
            // Created before PegarNotificacoes, which adds to it rather than replacing it; the
            // load is async void, so rows arrive after the constructor returns.
            EtoqueMinimo = new ObservableCollection<EstoqueMinimoDetalhe>();
            PegarNotificacoes();
            ComandoRemover = new Command<EstoqueMinimoDetalhe>(Remover);
            ComandoLimpar = new Command(Limpar);

        }

        private async void PegarNotificacoes()
        {
            try
            {
                var usuario = ArquivosSistema.Instancia.ObterUsuarioLogado(false);
                // Notifications are selected by the company CNPJ, and the user is read again on
                // each call rather than kept in a field.
                foreach (EstoqueMinimoDetalhe item in await ArquivosSistema.Instancia.Banco.RepositorioEstoqueMinimo.TodosImp(usuario.Empresa.CNPJEmpresa))
                {
                    EtoqueMinimo.Add(item);
                }
                OnPropertyChanged("EtoqueMinimo");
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
                // An empty list skips the confirmation dialog.
                if (EtoqueMinimo != null && EtoqueMinimo.Count > 0)
                {
                    if (await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Limpar Notificações",
                        "deseja remover todos os itens?", "Ok", "Cancelar"))
                    {
                        var usuario = ArquivosSistema.Instancia.ObterUsuarioLogado(false);
                        // Deletes every stored row for the current company's CNPJ before emptying
                        // the collection.
                        await ArquivosSistema.Instancia.Banco.RepositorioEstoqueMinimo.RemoverTodos(usuario.Empresa.CNPJEmpresa);
                        EtoqueMinimo.Clear();
                    }
                }
            }
            catch (Exception e)
            {

                await MostrarMensagemErroEVoltarTelaAnterior(e);
            }
        }

        /// <summary>
        /// Bound to ComandoRemover; the parameter is the item of the tapped row.
        /// </summary>
        private async void Remover(EstoqueMinimoDetalhe estoqueMinimo)
        {

            try
            {
                if (await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Apagar Notificação",
                    "deseja apagar a notificação?", "Ok", "Cancelar"))
                {
                    // Awaited, so the row leaves the screen only once the local delete is done, and
                    // a failure in it reaches this catch.
                    await ArquivosSistema.Instancia.Banco.RepositorioEstoqueMinimo.RemoverDetalhe(estoqueMinimo.IdNotificacao.GetValueOrDefault());
                    // Remove drops the first element equal to the bound item.
                    EtoqueMinimo.Remove(estoqueMinimo);
                }
            }
            catch (Exception e)
            {
                await MostrarMensagemErroEVoltarTelaAnterior(e);
            }
        }
    }
}
