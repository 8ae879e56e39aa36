/*
 * Manages the list of company CNPJs stored on the device. It loads the saved list into an
 * observable collection and adds a typed CNPJ after local validation and a server ping. It removes
 * entries after confirmation and passes the whole list to storage after each change. Validation
 * signals failure by showing an alert and throwing OperationCanceledException, which the save
 * handler swallows so that only the alert remains. Finishing replaces the main page with a new
 * login navigation page.
 */
using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.Cliente;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Modelo.Configuracoes;
using TorsaFen.Meta.View;
using TorsaFen.Meta.View.Login;
using TorsaFen.Meta.ViewModel.Monitoramento;
using TorsaFen.Meta.ViewModel.Notificacoes;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Xamarin.Forms;
using System.Linq;
using TorsaFen.Meta.Utilitarios.Extensions;

namespace TorsaFen.Meta.ViewModel
{
    public class ConfiguracaoViewModel : AViewModel
    {
        private ObservableCollection<ConfiguracaoCNPJ> listaCNPJ;

        /// <summary>
        /// Text typed by the user; emptied after a successful link.
        /// </summary>
        public String Cnpj { get; set; }

        public Command ComandoSalvar { get; set; }
        public Command ComandoFinalizar { get; set; }
        public Command ComandoAbrirTelaMonitoramento { get; set; }
        public Command<ConfiguracaoCNPJ> ComandoRemover { get; set; }

        public ObservableCollection<ConfiguracaoCNPJ> ListaCNPJ
        {
            get
            {
                return listaCNPJ;
            }
            set
            {
                listaCNPJ = value;
            }
        }

        public ConfiguracaoViewModel() : base(typeof(ConfiguracaoPage))
        {

            this.ComandoRemover = new Command<ConfiguracaoCNPJ>(EventoRemover);
            this.ComandoSalvar = new Command(EventoSalvarIpMetaServerGlobal);
            this.ComandoFinalizar = new Command(EventoFinalizar);
            this.ComandoAbrirTelaMonitoramento = new Command(EventoAbrirTelaMonitoramento);

            this.ListaCNPJ = new ObservableCollection<ConfiguracaoCNPJ>();
            // Each stored entry is copied into a new ConfiguracaoCNPJ that holds only its CNPJ.
            var cnpjs = ArquivosSistema.Instancia.PegarListaCNPJ;
            if (cnpjs.Count > 0)
            {
                foreach (var item in cnpjs)
                {
                    this.ListaCNPJ.Add(new ConfiguracaoCNPJ() { CNPJ = item.CNPJ });
                }
            }
        }

        private async void EventoRemover(ConfiguracaoCNPJ configuracao) {
            try
            {
                var confirma = await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("TalleVex", "Deseja remover a Empresa selecionada?", "SIM", "NÃO");
                if (confirma)
                {
                    this.ListaCNPJ.Remove(configuracao);
                    // The whole remaining list is passed to storage after the removal, not just
                    // the removed item.
                    ArquivosSistema.Instancia.ArmazenarListaCNPJ(this.ListaCNPJ.ToList());
                }
            }
            catch (Exception ex)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("TalleVex", "Ocorreu um erro ao cancelar a operação.", "ENTENDI");
            }
        }

        //Finaliza tela de configuração e redireciona para tela de login.
        private void EventoFinalizar() {
            RedirecionarPaginaParaLogin();
        }

        private async void EventoAbrirTelaMonitoramento() {
            // The false argument skips the header title on the monitoring page.
            await Navegar(typeof(MonitoramentoViewModel), false);
        }

        private async void EventoSalvarIpMetaServerGlobal()
        {

            try
            {
                // Set before validation so that the finally block resets it even when validation
                // cancels.
                this.AlterarStatusBotaoParaAguardando(true);

                this.ValidarCNPJ();

                // Only a CNPJ that the server confirms is added. Validation runs first, so empty,
                // duplicate or malformed input never reaches the server.
                bool existeCNPJ = await FactoryClienteRest.Instancia.Login.Ping(Cnpj);

                if (existeCNPJ)
                {
                    ConfiguracaoCNPJ config = new ConfiguracaoCNPJ();
                    config.CNPJ = Cnpj;
                    this.ListaCNPJ.Add(config);

                    //Armazena a lista de CNPJ
                    ArquivosSistema.Instancia.ArmazenarListaCNPJ(this.ListaCNPJ.ToList());
                    await Application.Current.MainPage.DisplayAlert("TalleVex", "CNPJ vinculado com sucesso!", "ENTENDI");
                    //Limpa o input
                    this.Cnpj = String.Empty;
                    // Raised so that bindings pick up the emptied value.
                    OnPropertyChanged("Cnpj");
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("TalleVex", "Não foi possível encontrar o CNPJ informado em nosso Servidor. \n\nPor favor, verifique o CNPJ informado ou entre em contato com nosso suporte tecnico.", "ENTENDI");
                }
            }
            catch (OperationCanceledException)
            {
                //Apenas cancela a execução do logo quando da erro na validação do formulario e retorna para a tela de configuração para o usuario ver o desc. do erro
            }
            catch (Exception ex)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("TalleVex", "Ocorreu um erro ao salvar o registro do TalleVex.", "ENTENDI");
            }
            finally
            {
                this.AlterarStatusBotaoParaAguardando(false);
            }
        }

        private void RedirecionarPaginaParaLogin() {

            NavigationPage navigationPage = new NavigationPage(new LoginPage());
            navigationPage.BarTextColor = Color.White;
            navigationPage.BarBackgroundColor = Color.FromHex("#008BD7");
            // Replacing MainPage drops the current navigation stack, so there is no way back to
            // this screen.
            Application.Current.MainPage = navigationPage;
        }

        /// <summary>
        /// Checks run in this order: empty, already listed, then format. The first failure shows
        /// its alert and stops. For example, a CNPJ already in the list gets the duplicate alert
        /// even if its format is invalid.
        /// </summary>
        private void ValidarCNPJ()
        {
            if (String.IsNullOrWhiteSpace(this.Cnpj))
            {
                // The alert is started and the exception follows at once, ending the save in its
                // OperationCanceledException catch.
                Application.Current.MainPage.DisplayAlert("TalleVex", "O campo CNPJ é obrigatório.", "ENTENDI");
                throw new OperationCanceledException();
            }

            // Compared as exact strings, so the same number typed with different punctuation
            // counts as new.
            if (this.ListaCNPJ.Where(x=>x.CNPJ == this.Cnpj).Any())
            {
                Application.Current.MainPage.DisplayAlert("TalleVex", "O CNPJ já foi informado.", "ENTENDI");
                throw new OperationCanceledException();
            }

            if (!ExtensionsString.ValidaCnpj(this.Cnpj))
            {
                Application.Current.MainPage.DisplayAlert("TalleVex", "O CNPJ informado é inválido!", "ENTENDI");
                throw new OperationCanceledException();
            } 
        }

    }
}
