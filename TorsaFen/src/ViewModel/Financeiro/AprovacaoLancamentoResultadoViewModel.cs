/*
 * Shows financial entries awaiting approval and lets the user approve or deny the ones marked as
 * selected, or open one entry's details in a popup. The constructor takes its data as positional
 * arguments: the entries first and the company second. The approve and deny calls send that
 * company to the server along with the logged-in user's id. Approve and deny share one flow:
 * disable the button, ask for confirmation, call the server, remove the handled entries on
 * success, and re-enable the button on every exit path.
 */
using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.Cliente;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Modelo.Financeiro;
using TorsaFen.Meta.View.Financeiro;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Financeiro
{
    public class AprovacaoLancamentoResultadoViewModel : AViewModel
    {
        public IEmpresa Empresa { get; set; }

        public DateTime DataInicio { get; set; }

        public DateTime DataTermino { get; set; }

        public ParceiroNegocio Parceiro { get; set; }

        public TipoTitulo TipoTituloSelecionado { get; set; }

        public KeyValuePair<string, long> TipoSelecionado { get; set; }

        public ICommand ComandoNegarLancamento { get; set; }

        public ICommand ComandoAprovarLancamento { get; set; }

        public Command<AprovacaoLancamento> ComandoSelecionarLancamento { get; set; }

        public ObservableCollection<AprovacaoLancamento> Lancamentos { get; set; }        

        /// <summary>
        /// Arguments are positional: 0 is the entry list, 1 the company, 2 and 3 the start and end
        /// dates, 4 the partner, 5 the title type and 6 the chosen type pair. A non-list at index 0
        /// makes the foreach throw NullReferenceException, and a wrong type at indices 2 to 6
        /// throws InvalidCastException, so the screen cannot be built.
        /// </summary>
        public AprovacaoLancamentoResultadoViewModel(params object[] parametros) : base(typeof(AprovacaoLancamentoResultadoPage))
        {
            ComandoSelecionarLancamento = new Command<AprovacaoLancamento>(EventoSelecionarLancamento);
            ComandoNegarLancamento = new Command(EventoNegarLancamento);
            ComandoAprovarLancamento = new Command(EventoAprovarLancamento);

            Lancamentos = new ObservableCollection<AprovacaoLancamento>();
            foreach (var item in parametros[0] as IList<AprovacaoLancamento>)
            {
                Lancamentos.Add(item);
            }

            Empresa = parametros[1] as IEmpresa;

            DataInicio = (DateTime)parametros[2];
            DataTermino = (DateTime)parametros[3];

            Parceiro = (ParceiroNegocio)parametros[4];

            TipoTituloSelecionado = (TipoTitulo)parametros[5];

            TipoSelecionado = (KeyValuePair<string, long>)parametros[6];
        }


        /// <summary>
        /// Returns normally only when the user answers SIM. NÃO throws OperationCanceledException,
        /// which the approve and deny handlers catch separately to re-enable the button without
        /// showing an error or leaving the screen.
        /// </summary>
        private async Task PerguntarSeDesejaContinuarAOperacao(string tipoLancamento)
        {
            var continua = await Application.Current.MainPage.DisplayAlert(tipoLancamento, "Deseja realmente continuar esta operação?", "SIM", "NÃO");

            if (!continua)
            {
                throw new OperationCanceledException();
            }
        }

        private async void EventoAprovarLancamento()
        {
            try
            {
                AlterarStatusBotaoParaAguardando(true);

                // ToList takes a snapshot of the marked entries, so removing them from Lancamentos
                // after success does not alter the sequence being iterated. With nothing marked,
                // the handler only toggles the button.
                var lancamentoSelecionados = Lancamentos.Where(x => x.Selecionado).ToList();

                if (lancamentoSelecionados.Count() > 0)
                {
                    await PerguntarSeDesejaContinuarAOperacao("Aprovar Lancamento(s)");

                    IUsuario usuario = ArquivosSistema.Instancia.ObterUsuarioLogado();

                    // The result is a boolean. On false the entries stay in the list so the user
                    // can retry.
                    var isSucesso = await FactoryClienteRest.Instancia.RelatoriosFinanceiro.AprovarLancamentos(usuario.Id, Empresa.IdEmpresa, lancamentoSelecionados);

                    if (isSucesso)
                    {
                        await Application.Current.MainPage.DisplayAlert("Sucesso", "Lançamentos aprovados com sucesso!", "ENTENDI");

                        foreach (var lancamento in lancamentoSelecionados)
                        {
                            // Only the entries sent to the server are removed; unmarked entries
                            // stay for a later decision.
                            Lancamentos.Remove(lancamento);
                        }

                        OnPropertyChanged(nameof(Lancamentos));
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Erro", "Ocorreu um erro ao aprovar os lançamentos!", "ENTENDI");
                    }
                }

                AlterarStatusBotaoParaAguardando(false);
            }
            catch (OperationCanceledException)
            {
                AlterarStatusBotaoParaAguardando(false);
            }
            catch (Exception ex)
            {
                AlterarStatusBotaoParaAguardando(false);

                string message = $"Ocorreu um erro ao aprovar os lançamentos. Por favor, entre em contato com o Suporte da Orbis Sistemas.\nMotivo: {ex.Message}";
                await MostrarMensagemErroEVoltarTelaAnterior(message);
            }
        }

        private async void EventoNegarLancamento()
        {
            try
            {
                AlterarStatusBotaoParaAguardando(true);

                // Same flow as approval, with NegarLancamentos as the server call and its own
                // texts.
                var lancamentoSelecionados = Lancamentos.Where(x => x.Selecionado).ToList();

                if (lancamentoSelecionados.Count() > 0)
                {
                    await PerguntarSeDesejaContinuarAOperacao("Negar Lancamento(s)");

                    IUsuario usuario = ArquivosSistema.Instancia.ObterUsuarioLogado();

                    var isSucesso = await FactoryClienteRest.Instancia.RelatoriosFinanceiro.NegarLancamentos(usuario.Id, Empresa.IdEmpresa, lancamentoSelecionados);

                    if (isSucesso)
                    {
                        await Application.Current.MainPage.DisplayAlert("Sucesso", "Lançamentos negados com sucesso!", "ENTENDI");

                        foreach (var lancamento in lancamentoSelecionados)
                        {
                            Lancamentos.Remove(lancamento);
                        }

                        OnPropertyChanged(nameof(Lancamentos));
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Erro", "Ocorreu um erro ao negar os lançamentos!", "ENTENDI");
                    }
                }

                AlterarStatusBotaoParaAguardando(false);
            }
            catch (OperationCanceledException)
            {
                AlterarStatusBotaoParaAguardando(false);
            }
            catch (Exception ex)
            {
                AlterarStatusBotaoParaAguardando(false);

                string message = $"Ocorreu um erro ao negar os lançamentos. Por favor, entre em contato com o Suporte da Orbis Sistemas.\nMotivo: {ex.Message}";
                await MostrarMensagemErroEVoltarTelaAnterior(message);
            }
        }

        private async void EventoSelecionarLancamento(AprovacaoLancamento lancamento)
        {
            try
            {
                // Any failure opening the details popup is swallowed, so a failed tap leaves the
                // list as it is and shows no message.
                await PopupNavigation.Instance.PushAsync(new AprovacaoLancamentoDetalhesModalPage(lancamento), true);
            }
            catch (Exception)
            {
            }
        }
    }
}
