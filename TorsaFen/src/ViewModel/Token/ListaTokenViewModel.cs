/*
 * Lists the access tokens of the logged-in user created from DataInicio onward, loaded through the
 * REST token client, and lets the user remove unused ones after confirming.
 * CarregarTokenDoUsuarioLogado rebuilds the list from the server; if that request is cancelled, a
 * single placeholder with Id -1 is shown instead. TokenViewModel calls AtualizarListaToken after
 * generating a token, and the new token goes to the top. Each change to Tokens is followed by
 * raising Vazio and NaoVazio.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.Cliente;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Utilitarios;
using TorsaFen.Meta.View.Token;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Token
{
    public class ListaTokenViewModel : AViewModel
    {
        /// <summary>
        /// Both bounds are recomputed on each read, spanning from three months before now up to
        /// now.
        /// </summary>
        public DateTime MaiorData => DateTime.Now;

        public DateTime MenorData => DateTime.Now.AddMonths(-3);

        public DateTime DataInicio { get; set; }

        /// <summary>
        /// Vazio and NaoVazio are computed, so they only update on screen when raised by hand, as
        /// the finally block below and the token list changes do.
        /// </summary>
        public bool Vazio => !NaoVazio;

        public bool NaoVazio => Tokens != null && Tokens.Count > 0;

        public ICommand ComandoBotaoNovoToken { get; set; }

        public Command<TokenMeta> ComandoRemoverTokenNaoUtilizado { get; set; }

        private ObservableCollection<TokenMeta> tokens;

        public ObservableCollection<TokenMeta> Tokens
        {
            get => tokens;
            set => tokens = value;
        }

        public ListaTokenViewModel() : base(typeof(ListaTokenPage))
        {
            ComandoBotaoNovoToken = new Command(EventoAdicionarNovoToken);
            ComandoRemoverTokenNaoUtilizado = new Command<TokenMeta>(EventoRemoverTokenNaoUtilizado);
            Tokens = new ObservableCollection<TokenMeta>();
            // Defaults the search start to midnight seven days ago; the load method sends this
            // value with its request.
            DataInicio = DateTime.Today.AddDays(-7);
        }

        public async Task AtualizarListaToken(TokenMeta token)
        {
            await Task.Delay(50);

            // Id -1 marks a token built locally by TokenViewModel.GerarTokenMeta; the first
            // existing -1 entry, such as the placeholder added on a cancelled load, is removed so
            // the new local key takes its place.
            if (token.Id == -1)
            {
                var tokenEditado = Tokens
                    .FirstOrDefault(x => x.Id == token.Id);

                if (tokenEditado != null)
                {
                    Tokens.Remove(tokenEditado);
                }

                // Rebuilds the entry from the key alone, giving it fresh creation and use times.
                var novoToken = TokenViewModel.GerarTokenMeta(token.Chave);
                
                // Index 0 puts the newest token at the top in both branches.
                Tokens.Insert(0, novoToken);              
            }
            else
            {
                Tokens.Insert(0, token);
            }

            OnPropertyChanged(nameof(Tokens));
            OnPropertyChanged(nameof(Vazio));
            OnPropertyChanged(nameof(NaoVazio));


        }

        private async void EventoAdicionarNovoToken()
        {
            await Navegar(typeof(TokenViewModel));
        }

        public async Task CarregarTokenDoUsuarioLogado()
        {
            try
            {
                // Clears first, so an empty reply or any error other than cancellation leaves the
                // list empty and Vazio true.
                Tokens.Clear();

                var usuarioLogadoNoSistema = ArquivosSistema.Instancia.ObterUsuarioLogado();

                // Filters by the user's company id, the user id and DataInicio.
                var tokensRetornados = await FactoryClienteRest.Instancia.Token.ObterTokensPorUsuario(usuarioLogadoNoSistema.Empresa.IdEmpresa, usuarioLogadoNoSistema.Id, DataInicio);

                if (tokensRetornados != null && tokensRetornados.Count > 0)
                {
                    foreach (var item in tokensRetornados)
                    {
                        Tokens.Add(item);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // On cancellation the screen gets one Id -1 placeholder keyed SEM CHAVE instead of
                // an empty list, so NaoVazio becomes true.
                Tokens.Add(new TokenMeta { Id = -1, Chave = "SEM CHAVE", DataHoraCriacao = DateTime.Now, DataHoraUtilizacao = DateTime.Now, UsuarioUtilizou = "SEM CONTROLE DE USUÁRIO" });
            }
            catch (Exception e)
            {
                var mensagem = $"Ocorreu um erro ao carregar os Tokens. Por favor, entre em contato com o Suporte da Meta Tecnologia.\nMotivo: {e.Message}";

                await MostrarMensagemErroEVoltarTelaAnterior(mensagem);
            }
            finally
            {
                OnPropertyChanged(nameof(Vazio));
                OnPropertyChanged(nameof(NaoVazio));
            }
        }

        private void RemoverTokenDaLista(TokenMeta token)
        {
            Tokens.Remove(token);
            OnPropertyChanged(nameof(Tokens));
            OnPropertyChanged(nameof(Vazio));
            OnPropertyChanged(nameof(NaoVazio));
        }

        /// <summary>
        /// Asks for confirmation first. The server reply is an error text: null or whitespace means
        /// success, and only then is the token taken off the local list; otherwise the text is
        /// shown and the list is unchanged.
        /// </summary>
        private async void EventoRemoverTokenNaoUtilizado(TokenMeta token)
        {
            try
            {
                var confirmarRemoverToken = await Application.Current.MainPage.DisplayAlert("Token", "Deseja remover o token selecionado?", "SIM", "NÃO");

                if (confirmarRemoverToken)
                {
                    var mensagemRetornada = await FactoryClienteRest.Instancia.Token.RemoverTokenNaoUtilizado(token.Id);

                    if (string.IsNullOrWhiteSpace(mensagemRetornada))
                    {
                        await Application.Current.MainPage.DisplayAlert("Informação", "TOKEN REMOVIDO COM SUCESSO", "ENTENDI");
                        RemoverTokenDaLista(token);
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Informação", mensagemRetornada, "ENTENDI");
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception, including one from the REST call, ends in an alert with its
                // message.
                await Application.Current.MainPage.DisplayAlert("Erro", e.Message, "ENTENDI");
            }
        }
    }
}
