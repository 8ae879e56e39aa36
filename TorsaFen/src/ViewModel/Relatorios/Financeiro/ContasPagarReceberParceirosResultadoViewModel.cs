/*
 * Shows the accounts of one account item that has already been grouped by partner.
 * CarregarContasPegarReceber takes the company and that item, sets the total text and heading, and
 * copies the item's ListaPorParceiro rows into the bound collection. The caller is expected to
 * call it right after navigating to the page.
 */
using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.Cliente;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Modelo.Financeiro;
using TorsaFen.Meta.View.Relatorios.Financeiro;
using TorsaFen.Meta.ViewModel.Filtro;
using Microcharts;
using System;
using System.Linq;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Relatorios.Financeiro
{
    public class ContasPagarReceberParceirosResultadoViewModel : AViewModel
    {
        #region PROPRIEDADES

        public IEmpresa Empresa { get; set; }
        public string TipoConta { get; set; }
        public string TotalProxy { get; set; }
        public System.Collections.ObjectModel.ObservableCollection<ContasPagarReceber> ContasPagarReceber { get; set; }

        #endregion

        #region CONSTRUTORES

        public ContasPagarReceberParceirosResultadoViewModel() : base(typeof(ContasPagarReceberParceirosResultadoPage))
        {
            this.ContasPagarReceber = new System.Collections.ObjectModel.ObservableCollection<ContasPagarReceber>();
        }

        #endregion

        #region MÉTODOS PÚBLICOS

        /// <summary>
        /// Rows are appended without clearing, so a second call on the same instance adds to the
        /// earlier rows. Empresa raises no change event. A null ListaPorParceiro makes the foreach
        /// throw, which leads to the error message. An empty one leaves the heading as "CONTAS À "
        /// with nothing after it.
        /// </summary>
        public async void CarregarContasPegarReceber(IEmpresa empresa, ContasPagarReceber conta)
        {
            try
            {
                this.Empresa = empresa;
                TotalProxy = conta.TotalProxy;
                OnPropertyChanged(nameof(TotalProxy));

                // The partner item carries no Descricao; its titles all share the account type.
                TipoConta = $"CONTAS À {conta.ListaPorParceiro.FirstOrDefault()?.Descricao}";
                OnPropertyChanged(nameof(TipoConta));

                foreach (var contaPagarReceber in conta.ListaPorParceiro)
                    this.ContasPagarReceber.Add(contaPagarReceber);

                OnPropertyChanged(nameof(ContasPagarReceber));
            }
            catch (Exception e)
            {
                string msg = $"Ocorreu um erro ao carregar as informações da conta. Por favor, entre em contato com o Suporte da Meta Tecnologia.\nMotivo: {e.Message}";
                await MostrarMensagemErroEVoltarTelaAnterior(msg);
            }
        }

        #endregion
    }
}
