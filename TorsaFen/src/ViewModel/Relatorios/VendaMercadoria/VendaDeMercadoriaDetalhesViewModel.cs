/*
 * Takes the merchandise sales list passed as the first navigation parameter and exposes it as a
 * bindable collection for the detail page.
 */
using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Modelo.Relatorios.Venda;
using TorsaFen.Meta.View.Relatorios.VendaMercadoria;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Relatorios.VendaMercadoria
{
    public class VendaDeMercadoriaDetalhesViewModel : AViewModel
    {
        private ObservableCollection<VendaMercadoriaDTO> vendasMercadoria;

        public bool Carregando { get; set; }
        public ObservableCollection<VendaMercadoriaDTO> VendasMercadoria { get => vendasMercadoria; set => vendasMercadoria = value; }

        public VendaDeMercadoriaDetalhesViewModel(params object[] parametros) : base(typeof(VendaMecadoriaDetalhesPage))
        {
            this.Carregando = true;

            // parametros[0] must be an IList<VendaMercadoriaDTO>; a null or a different value
            // makes the ObservableCollection constructor below throw.
            var listaVendaMercadoria = parametros[0] as IList<VendaMercadoriaDTO>;

            this.VendasMercadoria = new ObservableCollection<VendaMercadoriaDTO>(listaVendaMercadoria);
        }
    }
}
