/*
 * Generates an access token for the logged-in user's company from selected cash registers and a
 * validity in hours, shows the key in a popup and hands the token back to the previous screen's
 * ListaTokenViewModel. The register list is fetched from the REST token client when the view model
 * is built. If that fetch is cancelled, a single preselected register with Id -1 is offered, and
 * choosing it switches generation to a local key with no server call and no required validity.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.Cliente;
using TorsaFen.Meta.Excecao;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Utilitarios.Extensions;
using TorsaFen.Meta.View.Principal.Filtro;
using TorsaFen.Meta.View.Token;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Token
{
    public class TokenViewModel : AViewModel
    {
        /// <summary>
        /// Starts as the default KeyValuePair, whose Key is null, which ValidarTempoValidade reads
        /// as no validity chosen.
        /// </summary>
        public KeyValuePair<string, int> TempoSelecionado { get; set; }

        /// <summary>
        /// Filled by CarregarHoras with 0 to 24, where 0 is labelled unlimited; only the Value is
        /// sent to the server.
        /// </summary>
        public ObservableCollection<KeyValuePair<string, int>> Horas { get; set; }

        private ObservableCollection<Modelo.Caixa> caixas;

        /// <summary>
        /// Set while the select-all rebuild runs; IsNotBusySelectAll is its inverse and is raised
        /// by hand alongside it.
        /// </summary>
        public bool IsBusySelectAll { get; set; }

        public bool IsNotBusySelectAll => !IsBusySelectAll;

        public bool SelecionadoTodos { get; set; }

        public Command ComandoBotaoGerarToken { get; set; }

        public ICommand ComandoSelecionarTodos { get; set; }

        public ObservableCollection<Modelo.Caixa> Caixas
        {
            get => caixas;
            set => caixas = value;
        }

        public TokenViewModel() : base(typeof(TokenPage))
        {
            ComandoBotaoGerarToken = new Command(EventoBotaoGerarToken);
            ComandoSelecionarTodos = new Command(EventoSelecionarTodosCaixas);

            Caixas = new ObservableCollection<Modelo.Caixa>();
            Horas = new ObservableCollection<KeyValuePair<string, int>>();
            // CarregarCaixas is async void, so the constructor returns before the registers arrive
            // and the list fills in when the request completes.
            CarregarCaixas();
            CarregarHoras();
        }

        /// <summary>
        /// Builds a record for a key made on the device: Id -1 marks it as local, both timestamps
        /// are now and the user text is fixed. ListaTokenViewModel also uses it when it replaces a
        /// -1 entry.
        /// </summary>
        public static TokenMeta GerarTokenMeta(string chave)
        {
            return new TokenMeta()
            {
                Id = -1,
                Chave = chave,
                DataHoraCriacao = DateTime.Now,
                DataHoraUtilizacao = DateTime.Now,
                UsuarioUtilizou = "SEM CONTROLE DE USUÁRIO"
            };
        }

        private async void EventoBotaoGerarToken()
        {
            try
            {
                var usuarioSistema = ArquivosSistema.Instancia.ObterUsuarioLogado();

                // Only registers with Selecionado set are used; an empty selection throws
                // CampoObrigatorioMetaException, which is caught below and shown as its message.
                IList<Modelo.Caixa> caixaSelecionado = Caixas.Where(x => x.Selecionado).ToList();

                ValidarCaixasSelecionados(caixaSelecionado);

                // When the first selected register is the Id -1 fallback, the key is made locally
                // and the validity check is skipped; after a cancelled register fetch, for
                // example, the lone preselected GERAL entry leads here.
                var modoAntigo = caixaSelecionado.Count > 0 && caixaSelecionado.First().Id == -1;

                ValidarTempoValidade(modoAntigo);

                var token = string.Empty;

                TokenMeta tokenRetornado = null;

                if (modoAntigo)
                {
                    token = ExtensionsString.GerarToken();
                    tokenRetornado = GerarTokenMeta(token);
                }
                else
                {
                    // Otherwise the server generates the token from the company, user id, selected
                    // registers and the chosen hour count, where 0 is the unlimited option.
                    tokenRetornado = await FactoryClienteRest.Instancia.Token.GerarToken(usuarioSistema.Empresa, usuarioSistema.Id, caixaSelecionado, TempoSelecionado.Value);
                    token = tokenRetornado.Chave;
                }

                // An empty or whitespace key stops here with an alert, before any popup or list
                // update.
                if (string.IsNullOrWhiteSpace(token))
                {
                    await Application.Current.MainPage.DisplayAlert("Informação", "ERRO AO GERAR TOKEN", "ENTENDI");
                    return;
                }

                // The popup, given this view model and the key, is pushed first; only then is the
                // previous page popped and its ListaTokenViewModel handed the token.
                var tokenPage = new TokenModalPage(this, token);

                await PopupNavigation.Instance.PushAsync(tokenPage);

                await AtualizarListaToken(tokenRetornado);
            }
            catch(CampoObrigatorioMetaException excecao)
            {
                await Application.Current.MainPage.DisplayAlert("Informação", excecao.Message, "ENTENDI");
            }
            catch (Exception)
            {
                // Any other exception, from the REST call or the list update, shows the generic
                // generation error.
                await Application.Current.MainPage.DisplayAlert("Informação", "ERRO AO GERAR TOKEN", "ENTENDI");
            }
        }

        private async void EventoSelecionarTodosCaixas()
        {
            // Copies the items first, because the rebuild clears Caixas before re-adding them, and
            // passing Caixas itself would leave nothing to re-add.
            IList<Modelo.Caixa> listaCaixas = Caixas.ToList();
            await CarregarCaixas(listaCaixas);
        }

        private async void CarregarCaixas()
        {
            try
            {
                var usuarioSistema = ArquivosSistema.Instancia.ObterUsuarioLogado();

                // Appends the registers of the logged-in user's company; other errors show a
                // message and leave the screen through MostrarMensagemErroEVoltarTelaAnterior.
                var caixa = await FactoryClienteRest.Instancia.Token.ObterCaixas(usuarioSistema.Empresa.IdEmpresa);

                foreach (var item in caixa)
                {
                    Caixas.Add(item);
                }
            }
            catch (OperationCanceledException)
            {
                // On cancellation a single GERAL register with Id -1 is added already selected,
                // which sends EventoBotaoGerarToken down the local-key path.
                var caixaGeral = new Modelo.Caixa()
                {
                    Id = -1,
                    NumeroCaixa = "GERAL (SEM CONTROLE)"
                    , NumeroEquipamento = ""
                    , Selecionado = true
                };
                Caixas.Add(caixaGeral);
            }
            catch (Exception e)
            {
                var mensagemErro = $"Ocorreu um erro ao carregar os dados. Por favor, entre em contato com o Suporte da Meta Tecnologia.\nMotivo: {e.Message}";

                await MostrarMensagemErroEVoltarTelaAnterior(mensagemErro);
            }
            finally
            {
                OnPropertyChanged(nameof(Caixas));
            }
        }

        private void CarregarHoras()
        {
            Horas.Add(new KeyValuePair<string, int>("0 = ILIMITADO", 0));
            Horas.Add(new KeyValuePair<string, int>("1 HORA", 1));
            Horas.Add(new KeyValuePair<string, int>("2 HORAS", 2));
            Horas.Add(new KeyValuePair<string, int>("3 HORAS", 3));
            Horas.Add(new KeyValuePair<string, int>("4 HORAS", 4));
            Horas.Add(new KeyValuePair<string, int>("5 HORAS", 5));
            Horas.Add(new KeyValuePair<string, int>("6 HORAS", 6));
            Horas.Add(new KeyValuePair<string, int>("7 HORAS", 7));
            Horas.Add(new KeyValuePair<string, int>("8 HORAS", 8));
            Horas.Add(new KeyValuePair<string, int>("9 HORAS", 9));
            Horas.Add(new KeyValuePair<string, int>("10 HORAS", 10));
            Horas.Add(new KeyValuePair<string, int>("11 HORAS", 11));
            Horas.Add(new KeyValuePair<string, int>("12 HORAS", 12));
            Horas.Add(new KeyValuePair<string, int>("13 HORAS", 13));
            Horas.Add(new KeyValuePair<string, int>("14 HORAS", 14));
            Horas.Add(new KeyValuePair<string, int>("15 HORAS", 15));
            Horas.Add(new KeyValuePair<string, int>("16 HORAS", 16));
            Horas.Add(new KeyValuePair<string, int>("17 HORAS", 17));
            Horas.Add(new KeyValuePair<string, int>("18 HORAS", 18));
            Horas.Add(new KeyValuePair<string, int>("19 HORAS", 19));
            Horas.Add(new KeyValuePair<string, int>("20 HORAS", 20));
            Horas.Add(new KeyValuePair<string, int>("21 HORAS", 21));
            Horas.Add(new KeyValuePair<string, int>("22 HORAS", 22));
            Horas.Add(new KeyValuePair<string, int>("23 HORAS", 23));
            Horas.Add(new KeyValuePair<string, int>("24 HORAS", 24));
        }

        /// <summary>
        /// Rebuilds Caixas from the given items, setting each Selecionado to the current
        /// SelecionadoTodos; with SelecionadoTodos true, for example, three registers come back all
        /// selected.
        /// </summary>
        private async Task CarregarCaixas(IList<Modelo.Caixa> listaCaixas)
        {
            try
            {
                IsBusySelectAll = true;
                OnPropertyChanged(nameof(IsBusySelectAll));
                OnPropertyChanged("IsNotBusySelectAll");

                await Task.Delay(5);
                Caixas.Clear();

                foreach (var item in listaCaixas)
                {
                    item.Selecionado = SelecionadoTodos;
                    Caixas.Add(item);
                }
            }
            catch (Exception e)
            {
                var mensagemErro = $"Ocorreu um erro ao carregar os dados. Por favor, entre em contato com o Suporte da Meta Tecnologia.\nMotivo: {e.Message}";

                await MostrarMensagemErroEVoltarTelaAnterior(mensagemErro);
            }
            finally
            {

                // Runs on success and failure alike: raises Caixas, clears the inherited button
                // waiting state and drops the busy flag so IsNotBusySelectAll turns true again.
                OnPropertyChanged(nameof(Caixas));
                AlterarStatusBotaoParaAguardando(false);
                IsBusySelectAll = false;
                OnPropertyChanged(nameof(IsBusySelectAll));
                OnPropertyChanged("IsNotBusySelectAll");
            }
        }

        private async Task AtualizarListaToken(TokenMeta token)
        {
            // Pops back to the previous page and takes its view model; the insert relies on that
            // page being the token list.
            var viewModel = await VoltarAnteriorRetornandoViewModel();

            var listaTokenViewModel = viewModel as ListaTokenViewModel;
            await listaTokenViewModel.AtualizarListaToken(token);
        }

        private void ValidarTempoValidade(bool modoAntigo)
        {
            // A missing hour selection is rejected only on the server path.
            if (string.IsNullOrWhiteSpace(TempoSelecionado.Key) && !modoAntigo)
            {
                throw new CampoObrigatorioMetaException("O campo Validade em Horas é obrigatório!");
            }
        }

        private void ValidarCaixasSelecionados(IList<Modelo.Caixa> caixas)
        {
            if (caixas == null || caixas.Count == 0)
            {
                throw new CampoObrigatorioMetaException("O campo Caixa é obrigatório!");
            }
        }
    }
}
