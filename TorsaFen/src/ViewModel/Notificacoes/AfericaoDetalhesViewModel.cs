/*
 * Shows one aferição notification that arrives as a navigation parameter and lets the user delete
 * it. The constructor binds ComandoLimpar to the delete handler. That handler asks for
 * confirmation, removes the record from the local repository, returns to the previous screen and
 * has that AfericaoViewModel reload its list.
 */
using System;
using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.View.Notificacoes;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Notificacoes
{
    public class AfericaoDetalhesViewModel : AViewModel
    {
        public AfericaoDetalhe Afericao { get; set; }

        public AfericaoDetalhesViewModel(params object[] parametros) : base(typeof(AfericaoDetalhesPage))
        {
            // An empty parameter array throws here; a first parameter of another type leaves
            // Afericao null.
            Afericao = parametros[0] as AfericaoDetalhe;
            ComandoLimpar = new Command(EventoRemoverNotificacaoAfericao);
        }
        private async void EventoRemoverNotificacaoAfericao()
        {
            try
            {
                if (await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Apagar Notificação",
                        "Deseja Apagar a Notificação?", "OK", "Cancelar"))
                {
                    // A null IdNotificacao is passed to the repository as 0.
                    await ArquivosSistema.Instancia.Banco.RepositorioAfericao.RemoverDetalhe(Afericao.IdNotificacao.GetValueOrDefault());
                    // The list screen is reloaded for the user's CNPJ so the removed row
                    // disappears; if the previous view model is not an AfericaoViewModel, the cast
                    // gives null and the next line throws into the catch.
                    var notificacoesAfericaoVM = await VoltarAnteriorRetornandoViewModel() as AfericaoViewModel;
                    notificacoesAfericaoVM.CarregarTodasNotificacoes(notificacoesAfericaoVM.Usuario.Empresa.CNPJEmpresa);
                }
            }
            catch (Exception e)
            {
                string mensagemErro = "Ocorreu um erro ao remover a aferição. "
                                        + "Por favor, entre em contato com o Suporte da Orion Sistemas.\n"
                                        + "Motivo: " + e.Message;
                await MostrarMensagemErroEVoltarTelaAnterior(mensagemErro);
            }
        }
    }
}
