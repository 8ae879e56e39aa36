/*
 * Drives the fuel price change form: the user chooses a company, then a fuel, then a price type,
 * types a new price and submits it to the REST service. Each selection step opens a filter view
 * model and is refused with a message until the previous step holds an id above zero. The
 * Carregar...Selecionado methods copy the chosen values into the held Empresa, Combustivel and
 * TipoPreco objects in place and raise change notifications. After a successful change,
 * FinalizarTrocaPreco clears the price, fuel and type but keeps the company; ComandoLimpar clears
 * the company too.
 */
using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.Cliente;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.View.Posto;
using TorsaFen.Meta.ViewModel.Filtro;
using System;
using System.Globalization;
using System.Windows.Input;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Posto
{
    public class AlterarPrecosCombustiveisViewModel : AViewModel
    {
        /// <summary>
        /// A public field so decimal.TryParse can write it through out; a property cannot be passed
        /// that way.
        /// </summary>
        public decimal PrecoNovo;
        /// <summary>
        /// Writing this field directly skips the change notification raised by PrecoNovoString.
        /// </summary>
        public string precoNovoString;
        public IEmpresa Empresa { get; set; }

        public string PrecoNovoString
        {
            get
            {
                return precoNovoString;
            }
            set
            {
                if (precoNovoString != value)
                {
                    precoNovoString = value;
                    OnPropertyChanged("PrecoNovoString");
                }
            }
        }
        public TipoPreco TipoPreco { get; set; }
        public Combustivel Combustivel { get; set; }

        public ICommand ComandoTrocarPreco { get; set; }
        public ICommand ComandoSelecionarEmpresa { get; set; }
        public ICommand ComandoSelecionarTipoPreco { get; set; }
        public ICommand ComandoSelecionarCombustivel { get; set; }

        public AlterarPrecosCombustiveisViewModel() : base(typeof(AlterarPrecosCombustiveisPage))
        {
            // A new Empresa object built from the logged-in user's company;
            // CarregarEmpresaSelecionada later overwrites its fields in place.
            Empresa = new Empresa(ArquivosSistema.Instancia.ObterUsuarioLogado().Empresa);

            // Placeholder labelled NENHUM; no id is assigned here.
            Combustivel = new Combustivel
            {
                DescricaoCombustivel = "NENHUM"
            };

            // Placeholder with price 0 and no id assigned; EventoTrocarPreco requires IdTipoPreco
            // above zero before it submits.
            TipoPreco = new TipoPreco
            {
                DescricaoTipoPreco = "NENHUM",
                Preco = 0
            };

            ComandoLimpar = new Command(EventoLimparCampos);
            ComandoTrocarPreco = new Command(EventoTrocarPreco);
            ComandoSelecionarEmpresa = new Command(EventoSelecionarEmpresa);
            ComandoSelecionarTipoPreco = new Command(EventoSelecionarTipoPreco);
            ComandoSelecionarCombustivel = new Command(EventoSelecionarCombustivel);
        }

        private async void EventoSelecionarEmpresa()
        {

            try
            {
                // The company filter is opened with no arguments, unlike the fuel and price type
                // steps.
                await Navegar(typeof(FiltroEmpresaViewModel));
            }
            catch (Exception e)
            {
                string mensagemErro = "Ocorreu um erro ao selecionar a empresa. "
                                        + "Por favor, entre em contato com o Suporte da Orion Sistemas.\n"
                                        + "Motivo: " + e.Message;
                await MostrarMensagemErroEVoltarTelaAnterior(mensagemErro);
            }
        }

        private async void EventoSelecionarTipoPreco()
        {
            try
            {
                // Price types depend on the chosen fuel, so a fuel id above zero is required
                // first.
                if (Combustivel.IdCombustivelVersoes > 0)
                {
                    // The returned filter view model is cast with as and loaded with this form's
                    // company and fuel objects; a different type gives null and throws into the
                    // catch.
                    var filtroTipoPrecoVM = await Navegar(typeof(FiltroTipoPrecoViewModel)) as FiltroTipoPrecoViewModel;
                    filtroTipoPrecoVM.CarregarTiposPreco(Empresa, Combustivel);
                }
                else
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Informação",
                        "Selecione um Combustível antes de continuar.", "ENTENDI");
                }
            }
            catch (Exception e)
            {
                string mensagemErro = "Ocorreu um erro ao selecionar o tipo de preço. "
                                        + "Por favor, entre em contato com o Suporte da Orion Sistemas.\n"
                                        + "Motivo: " + e.Message;
                await MostrarMensagemErroEVoltarTelaAnterior(mensagemErro);
            }
        }

        private async void EventoSelecionarCombustivel()
        {

            try
            {
                // Fuels are listed per company, so IdEmpresa must be above zero.
                if (Empresa.IdEmpresa > 0)
                {
                    var filtroCombustivelVM = await Navegar(typeof(FiltroCombustivelViewModel)) as FiltroCombustivelViewModel;
                    // Loads the fuel list for the current Empresa object.
                    filtroCombustivelVM.CarregarCombustiveis(Empresa);
                }
                else
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Informação",
                        "Selecione uma Empresa antes de continuar.", "ENTENDI");
                }
            }
            catch (Exception e)
            {
                string mensagemErro = "Ocorreu um erro ao selecionar o combustível. "
                                        + "Por favor, entre em contato com o Suporte da Orion Sistemas.\n"
                                        + "Motivo: " + e.Message;
                await MostrarMensagemErroEVoltarTelaAnterior(mensagemErro);
            }
        }

        public async void EventoTrocarPreco()
        {
            try
            {
                // Parsed with NumberStyles.Currency under the invariant culture, where '.' is the
                // decimal point and ',' a thousands separator: "5.49" gives 5.49 and "5,49" gives
                // 549. The ignored return value does not matter for the check below, because a
                // failed parse, including an empty or null string, sets PrecoNovo to 0.
                decimal.TryParse(precoNovoString, NumberStyles.Currency, CultureInfo.InvariantCulture, out PrecoNovo);

                // Zero or negative prices, including failed parses, stop here with a message.
                if (PrecoNovo > 0)
                {
                    if (TipoPreco.IdTipoPreco > 0)
                    {
                        // Switched on before the remote call; it is switched off after either
                        // answer, and again in the catch if the call throws.
                        AlterarStatusBotaoParaAguardando(true);

                        long? idUsuarioLogado = ArquivosSistema.Instancia.ObterUsuarioLogado().Id;
                        // The request carries the three selected objects, the parsed price and the
                        // current user's id; false leads to the retry message below.
                        var isSucesso = await FactoryClienteRest.Instancia.TipoPreco.TrocarPreco(Empresa, Combustivel, TipoPreco, PrecoNovo, idUsuarioLogado);

                        if (isSucesso)
                        {
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Informação", "PREÇO ALTERADO COM SUCESSO!", "ENTENDI");
                            // Runs after the success dialog is closed; the company stays selected
                            // for the next change.
                            FinalizarTrocaPreco();
                        }
                        else
                        {
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Informação", "Não foi possível trocar o preço para o combustível selecionado. Por favor, tente novamente!", "ENTENDI");
                        }

                        AlterarStatusBotaoParaAguardando(false);
                    }
                    else
                    {
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(
                        "Informação", "O Tipo de Preço Informado é Inválido.", "ENTENDI");
                    }
                }
                else
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(
                        "Informação", "O Preço Informado é Inválido.", "ENTENDI");
                }
            }
            catch (Exception e)
            {
                AlterarStatusBotaoParaAguardando(false);
                string mensagemErro = "Ocorreu um erro ao trocar o preço. "
                                        + "Por favor, entre em contato com o Suporte da Orion Sistemas.\n"
                                        + "Motivo: " + e.Message;
                await MostrarMensagemErroEVoltarTelaAnterior(mensagemErro);
            }
        }

        /// <summary>
        /// Resets the price, price type and fuel to NENHUM placeholders while keeping the company,
        /// so the next change restarts at the fuel step.
        /// </summary>
        private void FinalizarTrocaPreco()
        {
            PrecoNovo = 0;
            PrecoNovoString = string.Empty;

            // The empty TipoPreco's id and price are copied over the previous ones, so the earlier
            // type is no longer held.
            CarregarTipoPrecoSelecionado(
                new TipoPreco
                {
                    DescricaoTipoPreco = "NENHUM"
                }
             );

            CarregarCombustivelSelecionado(
                new Combustivel
                {
                    DescricaoCombustivel = "NENHUM"
                }
            );
        }


        /// <summary>
        /// Clears every field, including the company, whose id is overwritten with that of an empty
        /// Empresa, so the form starts over from company selection.
        /// </summary>
        private void EventoLimparCampos()
        {
            PrecoNovo = 0;
            PrecoNovoString = string.Empty;

            CarregarEmpresaSelecionada(
                 new Empresa
                 {
                     DescricaoEmpresa = "NENHUM"
                 }
             );

            CarregarTipoPrecoSelecionado(
                new TipoPreco
                {
                    DescricaoTipoPreco = "NENHUM"
                }
             );

            CarregarCombustivelSelecionado(
                new Combustivel
                {
                    DescricaoCombustivel = "NENHUM"
                }
            );
        }

        /// <summary>
        /// Copies the id, CNPJ and description into the held Empresa instead of replacing it, so
        /// the object already passed to filter view models and bound by the view stays the same.
        /// The notification makes the view re-read it.
        /// </summary>
        public async void CarregarEmpresaSelecionada(Empresa empresa)
        {

            try
            {
                Empresa.IdEmpresa = empresa.IdEmpresa;
                Empresa.CNPJEmpresa = empresa.CNPJEmpresa;
                Empresa.DescricaoEmpresa = empresa.DescricaoEmpresa;

                OnPropertyChanged("Empresa");
            }
            catch (Exception e)
            {
                string mensagemErro = "Ocorreu um erro ao carregar a empresa selecionada. "
                                        + "Por favor, entre em contato com o Suporte da Orion Sistemas.\n"
                                        + "Motivo: " + e.Message;
                await MostrarMensagemErroEVoltarTelaAnterior(mensagemErro);
            }
        }
        /// <summary>
        /// The same in-place copy for TipoPreco, including Preco; the method is async void only so
        /// the catch can await the error message.
        /// </summary>
        public async void CarregarTipoPrecoSelecionado(TipoPreco tipoPreco)
        {

            try
            {
                TipoPreco.Preco = tipoPreco.Preco;
                TipoPreco.IdTipoPreco = tipoPreco.IdTipoPreco;
                TipoPreco.DescricaoTipoPreco = tipoPreco.DescricaoTipoPreco;

                OnPropertyChanged("TipoPreco");
            }
            catch (Exception e)
            {
                string mensagemErro = "Ocorreu um erro ao carregar o tipo de preço selecionado. "
                                        + "Por favor, entre em contato com o Suporte da Orion Sistemas.\n"
                                        + "Motivo: " + e.Message;
                await MostrarMensagemErroEVoltarTelaAnterior(mensagemErro);
            }
        }

        /// <summary>
        /// Updates the held Combustivel in place, taking its Id from the chosen item's
        /// IdCombustivelVersoes, then notifies the view.
        /// </summary>
        public async void CarregarCombustivelSelecionado(Combustivel combustivel)
        {

            try
            {
                Combustivel.Id = combustivel.IdCombustivelVersoes;
                Combustivel.DescricaoCombustivel = combustivel.DescricaoCombustivel;

                OnPropertyChanged("Combustivel");
            }
            catch (Exception e)
            {
                string mensagemErro = "Ocorreu um erro ao carregar o combustível selecionado. "
                                        + "Por favor, entre em contato com o Suporte da Orion Sistemas.\n"
                                        + "Motivo: " + e.Message;
                await MostrarMensagemErroEVoltarTelaAnterior(mensagemErro);
            }
        }

    }
}
