/*
 * Builds a three-row detail list (period, percentage, total) for one VendaPorFinalizadora received
 * as a navigation parameter together with start and end dates. It also exposes that sale's
 * payment-type label as Finalizadora. All the work happens in the constructor.
 */
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.View.Relatorios.VendaFinalizadora;
using System;
using System.Collections.ObjectModel;

namespace TorsaFen.Meta.ViewModel.Relatorios.VendaFinalizadora
{
    /// <summary>
    /// ViewModel da VendaPorFinalizadoraDetalhesPage
    /// </summary>
    public class VendaPorFinalizadoraDetalhesViewModel: AViewModel
    {
        private ObservableCollection<ItemDetalhesFinalizadora> detalhesFinalizadora;

        public String Finalizadora { get; set; }
        public ObservableCollection<ItemDetalhesFinalizadora> DetalhesFinalizadora { get { return detalhesFinalizadora; } set { detalhesFinalizadora = value; } }

        public VendaPorFinalizadoraDetalhesViewModel(params Object[] parametros) : base(typeof(VendaPorFinalizadoraDetalhesPage))
        {
            // The as cast yields null for any other type, and the first member access on venda
            // then throws.
            VendaPorFinalizadora venda = parametros[0] as VendaPorFinalizadora;
            DateTime inicio = (DateTime)parametros[1];
            DateTime termino = (DateTime)parametros[2];

            Finalizadora = venda.TipoTituloProxy;
            
            // Dates use day-first dd/MM/yyyy, and the period row joins both with "até".
            String diaInicial = inicio.ToString("dd/MM/yyyy");
            String diaTermino = termino.ToString("dd/MM/yyyy");
            String periodo = $"{diaInicial} até {diaTermino}";

            DetalhesFinalizadora = new ObservableCollection<ItemDetalhesFinalizadora>();

            DetalhesFinalizadora.Add(new ItemDetalhesFinalizadora { Texto = "PERÍODO", Valor = periodo });
            DetalhesFinalizadora.Add(new ItemDetalhesFinalizadora { Texto = "PERCENTUAL", Valor = venda.PorcentagemProxy });
            // Total formatted with two decimals and prefixed with "R$ ".
            DetalhesFinalizadora.Add(new ItemDetalhesFinalizadora { Texto = "TOTAL", Valor = $"R$ {venda.Total.ToString("N2")}" });

            // Only Finalizadora raises a change; DetalhesFinalizadora is already filled before any
            // binding reads it.
            OnPropertyChanged(nameof(Finalizadora));
        }
    }

    /// <summary>
    /// Item da lista de detalhes da finalizadora selecionada
    /// </summary>
    public class ItemDetalhesFinalizadora
    {
        /// <summary>
        /// Propriedade do rótulo da propriedade
        /// </summary>
        public string Texto { get; set; }
        /// <summary>
        /// Propriedade do valor da propriedade
        /// </summary>
        public string Valor { get; set; }
    }
}
