using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.Cliente;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.View.Financeiro;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Financeiro
{
    public class LiberacaoCreditoFiltroViewModel : AViewModel
    {
        public IEmpresa Empresa { get; set; }

        public ICommand ComandoSelecionarEmpresa { get; set; }

        public IList<ParceiroNegocio> TodosParceiros { get; set; }

        public ObservableCollection<ParceiroNegocio> Parceiros { get; set; }

        public Command<ParceiroNegocio> ComandoSelecionarParceiro { get; set; }

        public LiberacaoCreditoFiltroViewModel() : base(typeof(LiberacaoCreditoFiltroPage))
        {
            Parceiros = new ObservableCollection<ParceiroNegocio>();
            // Starting with the user's own company lets the partner list load as soon as the
            // screen is built.
            Empresa = new Empresa(ArquivosSistema.Instancia.ObterUsuarioLogado().Empresa);
            CarregarParceirosPelaEmpresaSelecionada();

            ComandoLimpar = new Command(LimparCampos);
            ComandoSelecionarEmpresa = new Command(EventoSelecionarEmpresa);
            ComandoSelecionarParceiro = new Command<ParceiroNegocio>(EventoSelecionarParceiroNegocio);
        }

        /// <summary>
        /// Rebuilds the shown list from the full one. string.Contains is ordinal and
        /// case-sensitive, so silva does not match SILVA. An empty text shows every partner, and a
        /// null text throws and ends in the error message.
        /// </summary>
        public async void FiltrarParceitos(string descricao)
        {
            try
            {
                Parceiros = new ObservableCollection<ParceiroNegocio>(TodosParceiros.Where(x => x.NomeRazao.Contains(descricao)));
                OnPropertyChanged(nameof(Parceiros));
            }
            catch (Exception ex)
            {
                string message = $"Ocorreu um erro ao filtrar os parceiros. Por favor, entre em contato com o Suporte da Orbis Sistemas.\nMotivo: {ex.Message}";
                await MostrarMensagemErroEVoltarTelaAnterior(message);
            }
        }

        public async void CarregarEmpresaSelecionada(Empresa empresa)
        {
            try
            {
                // Fields are copied into the current Empresa instead of replacing it, so anything
                // holding this object sees the new company.
                Empresa.IdEmpresa = empresa.IdEmpresa;
                Empresa.CNPJEmpresa = empresa.CNPJEmpresa;
                Empresa.DescricaoEmpresa = empresa.DescricaoEmpresa;

                OnPropertyChanged(nameof(Empresa));

                CarregarParceirosPelaEmpresaSelecionada();
            }
            catch (Exception ex)
            {
                string message = $"Ocorreu um erro ao selecionar uma empresa. Por favor, entre em contato com o Suporte da Orbis Sistemas.\nMotivo: {ex.Message}";
                await MostrarMensagemErroEVoltarTelaAnterior(message);
            }
        }

        private void LimparCampos()
        {
            // Only the description is set, so the id keeps the default of a new Empresa. When that
            // id is not above 0, the partner lists stay empty and selecting a partner asks for a
            // company.
            CarregarEmpresaSelecionada(new Empresa { DescricaoEmpresa = "NENHUM" });
        }

        private async void CarregarParceirosPelaEmpresaSelecionada()
        {
            try
            {
                // The full list goes with the shown one, so a filter typed before the load ends or
                // with no company finds nothing instead of failing or showing the old company's.
                Parceiros.Clear();
                TodosParceiros = new List<ParceiroNegocio>();

                // Ids of 0 or less skip the server call, leaving both lists empty.
                if (Empresa.IdEmpresa > 0)
                {
                    TodosParceiros = await FactoryClienteRest.Instancia.ParceiroNegocio.ObterParceirosPelaEmpresa(Empresa.IdEmpresa);
                    foreach (var item in TodosParceiros)
                    {
                        Parceiros.Add(item);
                    }

                    OnPropertyChanged(nameof(Parceiros));
                }
            }
            catch (Exception ex)
            {
                await MostrarMensagemErroEVoltarTelaAnterior(ex);
            }
        }

        private async void EventoSelecionarEmpresa()
        {
            try
            {
                await Navegar(typeof(Filtro.FiltroEmpresaViewModel));
            }
            catch (Exception ex)
            {
                await MostrarMensagemErroEVoltarTelaAnterior(ex);
            }
        }

        private async void EventoSelecionarParceiroNegocio(ParceiroNegocio parceiro)
        {
            try
            {
                if (Empresa.IdEmpresa > 0)
                {
                    // Partner and company go in the order LiberacaoCreditoDetalhesViewModel reads
                    // them: index 0, then index 1.
                    await Navegar(typeof(LiberacaoCreditoDetalhesViewModel), parceiro, Empresa);
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Informação", "Selecione uma empresa antes de continuar.", "ENTENDI");
                }
            }
            catch (Exception ex)
            {
                string message = $"Ocorreu um erro ao selecionar um parceiro de negócio. Por favor, entre em contato com o Suporte da Orbis Sistemas.\nMotivo: {ex.Message}";
                await MostrarMensagemErroEVoltarTelaAnterior(message);
            }
        }
    }
}
