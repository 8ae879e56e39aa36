/*
 * Edits the credit settings of one business partner: online limits for term sales and cheques,
 * blocking flags, price tables and a note. Every bound property reads and writes straight through
 * to the Parceiro object, which the save command sends whole to the server before going back.
 * IniciarLista gives the price-table pickers two entries built from the partner's own values.
 * CarregarListaTiposPreco then replaces them with the company's active tables and reselects by id.
 * The text proxies format amounts for display and parse edits using the current culture.
 */
using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.Cliente;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Utilitarios.Extensions;
using TorsaFen.Meta.View.Financeiro;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Financeiro
{
    public class LiberacaoCreditoDetalhesViewModel : AViewModel
    {
        private TipoPreco _tipoPrecoSelecionadoPrazo;
        private TipoPreco _tipoPrecoSelecionadoCheque;

        public ICommand ComandoSalvar { get; set; }

        public ParceiroNegocio Parceiro { get; set; }

        public IEmpresa Empresa { get; set; }

        /// <summary>
        /// Flags for the view to enable the limit fields. They are set in the constructor from the
        /// partner's type.
        /// </summary>
        public bool EditarLimitePrazo { get; set; }

        public bool EditarLimiteCheque { get; set; }

        /// <summary>
        /// Numeric view of the term limit. A null limit reads as 0, and a write replaces the
        /// partner's value without any change notification.
        /// </summary>
        public decimal LimiteOnlinePrazo
        {
            get
            {
                return Parceiro.LimiteOnlinePrazo.GetValueOrDefault();
            }
            set
            {
                Parceiro.LimiteOnlinePrazo = value;
            }
        }

        public decimal LimiteOnlineCheque
        {
            get
            {
                return Parceiro.LimiteOnlineCheque.GetValueOrDefault();
            }
            set
            {
                Parceiro.LimiteOnlineCheque = value;
            }
        }

        public ObservableCollection<TipoPreco> ListaTiposPreco { get; set; }

        /// <summary>
        /// Yes/no text over a nullable flag. Null reads as NÃO, and any text other than exactly
        /// SIM, including lowercase sim or null, stores false.
        /// </summary>
        public string BloquearVendaPrazo
        {
            get
            {
                return Parceiro.BloquearVendaPrazo.GetValueOrDefault() ? "SIM" : "NÃO";
            }
            set
            {
                Parceiro.BloquearVendaPrazo = value == "SIM";
            }
        }

        public string BloqueiaDevolvido
        {
            get
            {
                return Parceiro.BloqueiaDevolvido.GetValueOrDefault() ? "SIM" : "NÃO";
            }
            set
            {
                Parceiro.BloqueiaDevolvido = value == "SIM";
            }
        }

        public string ClienteBloqueado
        {
            get
            {
                return Parceiro.Bloqueado ? "SIM" : "NÃO";
            }
            set
            {
                // Situacao is derived from Bloqueado, so its change is raised here for the status
                // label to follow.
                Parceiro.Bloqueado = value == "SIM";
                OnPropertyChanged(nameof(Situacao));
            }
        }

        public TipoPreco TipoPrecoSelecionadoPrazo
        {
            get { return _tipoPrecoSelecionadoPrazo; }
            set
            {
                // Null is ignored, so a picker that clears its selection, for instance while its
                // item list is replaced, does not wipe the partner's price-table id and
                // description.
                if (value != null)
                {
                    _tipoPrecoSelecionadoPrazo = value;
                    Parceiro.IdTipoPrecoPrazo = value.IdTipoPreco;
                    Parceiro.DescricaoTipoPrecoPrazo = value.DescricaoTipoPreco;
                    OnPropertyChanged(nameof(TipoPrecoSelecionadoPrazo));
                }
            }
        }

        public TipoPreco TipoPrecoSelecionadoCheque
        {
            get { return _tipoPrecoSelecionadoCheque; }
            set
            {
                if (value != null)
                {
                    _tipoPrecoSelecionadoCheque = value;
                    Parceiro.IdTipoPrecoCheque = value.IdTipoPreco;
                    Parceiro.DescricaoTipoPrecoCheque = value.DescricaoTipoPreco;
                    OnPropertyChanged(nameof(TipoPrecoSelecionadoCheque));
                }
            }
        }

        /// <summary>
        /// Example: Bloqueado true gives CLIENTE BLOQUEADO, and false gives CLIENTE NÃO BLOQUEADO.
        /// </summary>
        public string Situacao
        {
            get { return $"CLIENTE {(Parceiro.Bloqueado ? "BLOQUEADO" : "NÃO BLOQUEADO")}"; }
        }

        public string LimiteOnlinePrazoProxy
        {
            get
            {
                // N2 groups thousands and keeps two decimals in the current culture. A limit of
                // 1234.5 shows as 1.234,50 under pt-BR and as 1,234.50 under en-US.
                return Parceiro.LimiteOnlinePrazo.GetValueOrDefault().ToString("N2", CultureInfo.CurrentCulture);
            }
            set
            {
                try
                {
                    // Text that fails to parse throws and is ignored, keeping the previous limit,
                    // while a null string converts to 0. The setter raises no change, so
                    // AtualizarCampoLimitePrazo must follow an edit to refresh the text and the
                    // remaining credit.
                    Parceiro.LimiteOnlinePrazo = Convert.ToDecimal(value, CultureInfo.CurrentCulture);
                }
                catch (Exception)
                {
                }
            }
        }

        public string SaldoDevedorPrazoProxy
        {
            get
            {
                return Parceiro.SaldoDevedorPrazo.GetValueOrDefault().ToString("N2", CultureInfo.CurrentCulture);
            }
        }

        public string SaldoDevedorChequeProxy
        {
            get
            {
                return Parceiro.SaldoDevedorCheque.GetValueOrDefault().ToString("N2", CultureInfo.CurrentCulture);
            }
        }

        public string CreditoRestantePrazoProxy
        {
            get
            {
                // Limit minus debt, with missing values taken as 0. A limit of 5000 and a debt of
                // 1200 give 3800, and a debt above the limit gives a negative figure.
                var creditoRestante = Parceiro.LimiteOnlinePrazo.GetValueOrDefault() - Parceiro.SaldoDevedorPrazo.GetValueOrDefault();
                return creditoRestante.ToString("N2", CultureInfo.CurrentCulture);
            }
        }

        public string LimiteOnlineChequeProxy
        {
            get
            {
                return Parceiro.LimiteOnlineCheque.GetValueOrDefault().ToString("N2", CultureInfo.CurrentCulture);
            }
            set
            {
                try
                {
                    Parceiro.LimiteOnlineCheque = Convert.ToDecimal(value, CultureInfo.CurrentCulture);
                }
                catch (Exception)
                {
                }
            }
        }

        public string CreditoRestanteChequeProxy
        {
            get
            {
                var creditoRestante = Parceiro.LimiteOnlineCheque.GetValueOrDefault() - Parceiro.SaldoDevedorCheque.GetValueOrDefault();
                return creditoRestante.ToString("N2", CultureInfo.CurrentCulture);
            }
        }

        public string Observacao
        {
            get
            {
                return Parceiro.Observacao;
            }
            set
            {
                // Stored in upper case using the current culture; null stays null instead of
                // throwing.
                Parceiro.Observacao = value?.ToUpper();
                OnPropertyChanged(nameof(Observacao));
            }
        }

        /// <summary>
        /// parametros[0] must be the partner and parametros[1] the company chosen in the filter
        /// screen.
        /// </summary>
        public LiberacaoCreditoDetalhesViewModel(params object[] parametros) : base(typeof(LiberacaoCreditoDetalhesPage))
        {
            // The as casts yield null for arguments of the wrong type, and IniciarLista then fails
            // on Parceiro, so the screen cannot be built.
            Parceiro = parametros[0] as ParceiroNegocio;
            Empresa = parametros[1] as IEmpresa;
            // IniciarLista must come before CarregarListaTiposPreco. Its placeholder entries give
            // the pickers a selection at once, and the server load that follows replaces them.
            IniciarLista();
            ComandoSalvar = new Command(EventoSalvarLimiteCredito);

            EditarLimiteCheque = Parceiro.TipoParceiro.Contem(ETipoParceiro.Cheque);
            EditarLimitePrazo = Parceiro.TipoParceiro.Contem(ETipoParceiro.ClientePrazo);

            CarregarListaTiposPreco();
        }

        /// <summary>
        /// Raises change for the formatted term limit and its remaining credit, which the proxy
        /// setter does not do itself.
        /// </summary>
        public void AtualizarCampoLimitePrazo()
        {
            OnPropertyChanged("LimiteOnlinePrazoProxy");
            OnPropertyChanged("CreditoRestantePrazoProxy");
        }

        /// <summary>
        /// Same refresh for the cheque limit and its remaining credit, needed after an edit through
        /// LimiteOnlineChequeProxy.
        /// </summary>
        public void AtualizarCampoLimiteCheque()
        {
            OnPropertyChanged("LimiteOnlineChequeProxy");
            OnPropertyChanged("CreditoRestanteChequeProxy");
        }

        private async void EventoSalvarLimiteCredito()
        {
            try
            {
                AlterarStatusBotaoParaAguardando(true);
                // The whole partner, with every edit made on this screen, is sent in one call. The
                // button is re-enabled on each outcome, and only success leaves the screen.
                var isSucesso = await FactoryClienteRest.Instancia.ParceiroNegocio.AlterarInformacoesCreditoParceiroNegocio(Parceiro);

                if (isSucesso)
                {
                    await Application.Current.MainPage.DisplayAlert("Informação", "CONFIGURAÇÃO ALTERADA COM SUCESSO!", "ENTENDI");
                    AlterarStatusBotaoParaAguardando(false);
                    await VoltarAnterior();
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Informação", "Não foi possível alterar as informações do cliente. Por favor, tente novamente ou entre em contato com o suporte da Orbis Sistemas.", "ENTENDI");
                    AlterarStatusBotaoParaAguardando(false);
                }
            }
            catch (Exception ex)
            {
                AlterarStatusBotaoParaAguardando(false);
                await MostrarMensagemErroEVoltarTelaAnterior(ex);
            }
        }

        /// <summary>
        /// The price tables come from the company chosen in the filter screen.
        /// </summary>
        private async void CarregarListaTiposPreco()
        {
            try
            {
                long idEmpresa = Empresa.IdEmpresa;
                // A null or empty result gives an empty list rather than keeping the placeholders.
                IList<TipoPreco> tiposPreco = await FactoryClienteRest.Instancia.TipoPreco.ObterTodosTiposPrecoAtivos(idEmpresa);

                if (tiposPreco != null && tiposPreco.Count > 0)
                {
                    ListaTiposPreco = new ObservableCollection<TipoPreco>(tiposPreco);
                }
                else
                {
                    ListaTiposPreco = new ObservableCollection<TipoPreco>();
                }

                OnPropertyChanged(nameof(ListaTiposPreco));
                // Reselects by id against the new list. When no table matches, the lookup returns
                // null, which the setter ignores, so the placeholder selection and the partner's
                // id remain.
                TipoPrecoSelecionadoPrazo = RetornarTipoPrecoPrazoPeloParceiro();
                OnPropertyChanged(nameof(TipoPrecoSelecionadoPrazo));
                TipoPrecoSelecionadoCheque = RetornarTipoPrecoChequePeloParceiro();
                OnPropertyChanged(nameof(TipoPrecoSelecionadoCheque));
            }
            catch (Exception ex)
            {
                await MostrarMensagemErroEVoltarTelaAnterior(ex);
            }
        }

        private TipoPreco RetornarTipoPrecoPrazoPeloParceiro()
        {
            return ListaTiposPreco?.FirstOrDefault(x => x.IdTipoPreco.Equals(Parceiro.IdTipoPrecoPrazo));
        }

        private TipoPreco RetornarTipoPrecoChequePeloParceiro()
        {
            return ListaTiposPreco?.FirstOrDefault(x => x.IdTipoPreco.Equals(Parceiro.IdTipoPrecoCheque));
        }

        private void IniciarLista()
        {
            ListaTiposPreco = new ObservableCollection<TipoPreco>();
            // Placeholders built from the partner's current values. A null id becomes 0 here, and
            // the selection setters below then write that 0 back to the partner.
            TipoPreco tipoPrecoPrazo = new TipoPreco
            {
                IdTipoPreco = Parceiro.IdTipoPrecoPrazo.GetValueOrDefault(),
                DescricaoTipoPreco = Parceiro.DescricaoTipoPrecoPrazo
            };
            TipoPreco tipoPrecoCheque = new TipoPreco
            {
                IdTipoPreco = Parceiro.IdTipoPrecoCheque.GetValueOrDefault(),
                DescricaoTipoPreco = Parceiro.DescricaoTipoPrecoCheque
            };

            ListaTiposPreco.Add(tipoPrecoPrazo);
            ListaTiposPreco.Add(tipoPrecoCheque);

            OnPropertyChanged(nameof(ListaTiposPreco));
            TipoPrecoSelecionadoPrazo = tipoPrecoPrazo;
            TipoPrecoSelecionadoCheque = tipoPrecoCheque;
        }
    }
}
