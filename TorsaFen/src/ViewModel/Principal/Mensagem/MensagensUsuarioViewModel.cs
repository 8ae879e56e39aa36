/*
 * Shows the user's messages, which arrive from the home screen along with that screen's view
 * model. Selecting an approval message opens the approval filter screen. Deleting asks the server
 * first; on success the message is filtered out locally and the list notified. The screen goes
 * back when none remain, and the reduced list is passed to HomeViewModel so its notification icon
 * matches.
 */
using TorsaFen.Meta.Cliente;
using TorsaFen.Meta.Modelo.Mensagem;
using TorsaFen.Meta.View.Principal.Mensagem;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorsaFen.Meta.ViewModel.Principal.Mensagem
{
    public class MensagensUsuarioViewModel : AViewModel
    {
        public HomeViewModel ViewModelHome { get; set; }
        public IEnumerable<MensagemUsuario> Mensagens { get; set; }
        public Xamarin.Forms.Command<MensagemUsuario> ComandoExcluirMensagem { get; set; }
        public Xamarin.Forms.Command<MensagemUsuario> ComandoSelecionarMensagem { get; set; }

        /// <summary>
        /// Expects the home view model and then the message list, in that order, matching the call
        /// in HomeViewModel.EventoMostrarMensagens.
        /// </summary>
        public MensagensUsuarioViewModel(params object[] parametros) : base(typeof(MensagensUsuarioPage))
        {
            // The as casts give null when a parameter has another type, and fewer than two
            // parameters throws on indexing.
            ViewModelHome = parametros[0] as HomeViewModel;
            Mensagens = parametros[1] as IEnumerable<MensagemUsuario>;
            ComandoExcluirMensagem = new Xamarin.Forms.Command<MensagemUsuario>(EventoExcluirMensagem);
            ComandoSelecionarMensagem = new Xamarin.Forms.Command<MensagemUsuario>(EventoSelecionarMensagem);
        }

        private async void EventoSelecionarMensagem(MensagemUsuario mensagem)
        {
            // Message types other than approval do nothing when selected.
            if (mensagem.TipoMensagem == ETipoMensagem.AprovacaoLancamento)
            {
                await Navegar(typeof(Financeiro.AprovacaoLancamentoFiltroViewModel));
            }
        }

        private async void EventoExcluirMensagem(MensagemUsuario mensagem)
        {
            try
            {
                // A false result skips the whole update, so the list and the home icon keep the
                // message.
                var ok = await FactoryClienteRest.Instancia.Login.ApagarMensagemUsuario(mensagem);

                if (ok)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Sucesso", "Mensagem excluída com sucesso!", "ENTENDI");
                    // Where is deferred, so Mensagens becomes a filter over the previous sequence.
                    // Each deletion adds one more filter, evaluated by Count and by the home
                    // screen.
                    Mensagens = Mensagens.Where(x => x.Id != mensagem.Id);

                    #region Atualiza Lista de Mensagem
                    OnPropertyChanged("Mensagens");

                    if (Mensagens.Count() == 0)
                    {
                        await VoltarAnterior();
                    }

                    // This runs even after going back, so deleting the last message still leaves
                    // the home screen with the plain icon.
                    ViewModelHome.AtualizarMensagem(Mensagens);
                    #endregion
                }
            }
            catch (Exception ex)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Erro ao excluir uma mensagem", "Ocorreu um erro ao excluir uma mensagem. Motivo: " + ex.Message, "ENTENDI");
            }
        }
    }
}
