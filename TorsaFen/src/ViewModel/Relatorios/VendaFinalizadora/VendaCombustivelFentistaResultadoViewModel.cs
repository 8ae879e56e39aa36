/*
 * Builds a per-business-partner summary of fuel sales from a sales list and a period received as
 * navigation parameters. The constructor reads the parameters, fills VendasCombustivel through
 * CarregarVendasCombustivel and then wires the selection command. Each row adds up one partner's
 * sales and gives its share of the positive sales total as a percentage. Rows are shown with the
 * largest share first. Selecting a row passes that partner's original items, plus the same Inicio
 * and Termino, to the partner details view model.
 */
using TorsaFen.Meta.Modelo.Relatorios;
using TorsaFen.Meta.View.Relatorios.VendaCombustivel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Relatorios.VendaFinalizadora
{
    /// <summary>
    /// View model da tela da VendaDeCombustivelFrentistaResultadoPage
    /// </summary>
	public class VendaCombustivelFentistaResultadoViewModel : AViewModel
    {
        /// <summary>
        /// Period bounds received from the previous screen, kept only so they can be forwarded when
        /// a partner is selected.
        /// </summary>
        private DateTime Inicio { get; set; }
        private DateTime Termino { get; set; }
        /// <summary>
        /// True from construction until the finally block of the load clears it and raises its
        /// change notification.
        /// </summary>
        public bool Carregando { get; set; }
        public ObservableCollection<VendaCombustivelDTO> VendasCombustivel { get; set; }
        public Command<VendaCombustivelDTO> ComandoSelecionarCombustivel { get; set; }

        /// <summary>
        /// Construtor
        /// </summary>
        /// <param name="parametros"></param>
        public VendaCombustivelFentistaResultadoViewModel(params Object[] parametros) : base(typeof(VendaDeCombustivelFrentistaResultadoPage))
        {
            Carregando = true;
            VendasCombustivel = new ObservableCollection<VendaCombustivelDTO>();
            // Parameters are positional: [0] the sales list, [1] the start and [2] the end. The as
            // cast yields null for any other list type, which sends the load to the no-data alert,
            // while the DateTime casts throw if those slots are missing or hold another type.
            IList<VendaCombustivelDTO> lista = parametros[0] as IList<VendaCombustivelDTO>;
            Inicio = (DateTime)parametros[1];
            Termino = (DateTime)parametros[2];
            // With a non-empty list the load reaches no await, so it runs to completion here
            // before the command is created.
            CarregarVendasCombustivel(lista);
            ComandoSelecionarCombustivel = new Command<VendaCombustivelDTO>(EventoSelecionarCombustivel);
        }

        /// <summary>
        /// Método para carregar a lista de vendas de combustível por parceiro para tela
        /// </summary>
        /// <param name="lista"></param>
        public async void CarregarVendasCombustivel(IList<VendaCombustivelDTO> lista)
        {
            int valorPorcentagem = 100;

            try
            {
                if (lista != null && lista.Count > 0)
                {
                    // The denominator for every percentage counts only positive sale values, so
                    // negative rows lower a partner's own total but not the base; e.g. partners
                    // with 300 and -50 give a base of 300 and shares of 100 and about -16.7.
                    decimal totalCalculo = lista.Where(x => x.ValorTotalVenda > 0).Sum(x => x.ValorTotalVenda.GetValueOrDefault());
                    IList<VendaCombustivelDTO> listaProcessada = new List<VendaCombustivelDTO>();

                    // Groups come out in the order each partner first appears in the list; each
                    // group's untouched items go into ListaVendaCombustivelPorParceiro for the
                    // drill-down.
                    foreach (var grupo in lista.GroupBy(x => x.IdParceiroNegocio))
                    {
                        // The display name comes from the group's first item; a blank name is
                        // replaced by a fixed label below.
                        String nomeParceiroNegocio = grupo.FirstOrDefault().NomeParceiroNegocio;

                        VendaCombustivelDTO vendaCombustivelDTO = new VendaCombustivelDTO
                        {
                            ListaVendaCombustivelPorParceiro = grupo.ToList(),
                            ValorTotalVenda = grupo.Sum(x => x.ValorTotalVenda),
                            VendaCaixaLitros = grupo.Sum(x => x.VendaCaixaLitros)
                        };
                        // Share of the base in percent, e.g. 250 of 1000 gives 250 * 100 / 1000 =
                        // 25. If no sale is positive the base is zero, the division throws, and
                        // the catch block shows the error and leaves the screen.
                        vendaCombustivelDTO.Porcentagem = (float)(vendaCombustivelDTO.ValorTotalVenda * valorPorcentagem / totalCalculo);
                        vendaCombustivelDTO.NomeParceiroNegocio = String.IsNullOrWhiteSpace(nomeParceiroNegocio) ? "SEM VINCULADO COM PARCEIRO DE NEGÓCIO" : nomeParceiroNegocio;

                        listaProcessada.Add(vendaCombustivelDTO);
                    }

                    // Rows are added in descending share so the biggest partner appears first.
                    foreach (var vendaCombustivel in listaProcessada.OrderByDescending(x => x.Porcentagem))
                        VendasCombustivel.Add(vendaCombustivel);
                    
                    OnPropertyChanged(nameof(VendasCombustivel));
                }
                else
                {
                    // A null or empty list shows a no-data alert and returns to the previous
                    // screen.
                    await Application.Current.MainPage.DisplayAlert("TalleVex", "Não existem dados para o filtro informado.", "ENTENDI");
                    await VoltarAnterior();
                }
            }
            catch (Exception e)
            {
                await MostrarMensagemErroEVoltarTelaAnterior(e);
            }
            finally
            {
                Carregando = false;
                OnPropertyChanged(nameof(Carregando));
            }
        }
        private async void EventoSelecionarCombustivel(VendaCombustivelDTO venda)
        {
            try
            {
                // Forwards the selected partner's raw items and the period in the same positional
                // order this constructor expects.
                await Navegar(typeof(VendaCombustivelFentistaDetalhesResultadoViewModel), venda.ListaVendaCombustivelPorParceiro, Inicio, Termino);
            }
            catch (Exception e)
            {
                String mensagemErro = "Ocorreu um erro ao selecionar um parceiro. Por favor, entre em contato com o Suporte da Vertice Sistemas.\nMotivo: " + e.Message;
                await MostrarMensagemErroEVoltarTelaAnterior(mensagemErro);
            }
        }
    }
}
