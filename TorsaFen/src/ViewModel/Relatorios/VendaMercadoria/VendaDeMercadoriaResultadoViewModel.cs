/*
 * Builds the merchandise sales result screen from the list passed as the first navigation
 * parameter. It keeps a bindable copy of the list, the sum of its values and the sum of its gross
 * profit, plus text versions of both sums with a currency prefix. Choosing a sale navigates to the
 * detail view model, passing that sale's own ListaVendas as the first parameter.
 */
using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.Cliente;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Modelo.Relatorios.Venda;
using TorsaFen.Meta.View.Relatorios.VendaMercadoria;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Relatorios.VendaMercadoria
{
    public class VendaDeMercadoriaResultadoViewModel : AViewModel
    {
        private ObservableCollection<VendaMercadoriaDTO> vendasMercadoria;

        public bool Carregando { get; set; }
        public decimal TotalLucroBruto { get; set; }
        /// <summary>
        /// Formats with two decimals in the device culture; for example, 1234.5 under pt-BR shows
        /// "R$ 1.234,50".
        /// </summary>
        public string TotalLucroBrutoProxy => "R$ " + this.TotalLucroBruto.ToString("N2", CultureInfo.CurrentCulture);
        public decimal ValorTotal { get; set; }
        public string ValorTotalProxy => "R$ " + this.ValorTotal.ToString("N2", CultureInfo.CurrentCulture);
        public Command<VendaMercadoriaDTO> ComandoSelecionarVenda { get; set; }
        public ObservableCollection<VendaMercadoriaDTO> VendasMercadoria { get => vendasMercadoria; set => vendasMercadoria = value; }

        public VendaDeMercadoriaResultadoViewModel(params object[] parametros) : base(typeof(VendaMercadoriaResultadoPage))
        {
            this.Carregando = true;

            var listaVendaMercadoria = parametros[0] as IList<VendaMercadoriaDTO>;

            this.VendasMercadoria = new ObservableCollection<VendaMercadoriaDTO>(listaVendaMercadoria);
            // Null values count as zero; for example, Valor 10.5, null and 4 sum to 14.5. A null
            // list fails at the collection constructor above before this runs.
            this.ValorTotal = listaVendaMercadoria.Sum(x => x.Valor.GetValueOrDefault());
            this.TotalLucroBruto = listaVendaMercadoria.Sum(x => x.LucroBruto.GetValueOrDefault());

            ComandoSelecionarVenda = new Command<VendaMercadoriaDTO>(EventoSelecionarVendaMercadoria);
        }

        private async void EventoSelecionarVendaMercadoria(VendaMercadoriaDTO venda)
        {
            try
            {
                // The detail view model reads its first parameter as IList<VendaMercadoriaDTO>.
                await Navegar(typeof(VendaDeMercadoriaDetalhesViewModel), venda.ListaVendas);
            }
            catch (Exception ex)
            {
                // Errors show the exception message after "Motivo: ".
                var mensagem = "Ocorreu um erro ao selecionar uma venda de mercadoria. Por favor, entre em contato com o Suporte da Exemplo Sistemas.\n" +
                               "Motivo: " + ex.Message;
                await MostrarMensagemErroEVoltarTelaAnterior(mensagem);
            }
        }
    }
}
