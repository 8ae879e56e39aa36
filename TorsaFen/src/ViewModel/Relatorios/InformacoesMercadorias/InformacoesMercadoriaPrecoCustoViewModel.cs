/*
 * Displays the latest entry invoices for one merchandise. InformacoesMercadoriaDetalhesViewModel
 * calls BuscarUltimasNotasFiscais right after navigating here, passing the fetched list and the
 * description.
 */
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.View.Relatorios.DetalhesInformacoesMercadoria;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Relatorios.InformacoesMercadorias
{
    public class InformacoesMercadoriaPrecoCustoViewModel : AViewModel
    {
        public String DescricaoMercadoria { get; set; }
        public ObservableCollection<NotaEntrada> NotasEntrada { get; set; }

        public InformacoesMercadoriaPrecoCustoViewModel() : base(typeof(InformacoesMercadoriaPrecoCustoPage))
        {
            this.NotasEntrada = new ObservableCollection<NotaEntrada>();
        }

        public async void BuscarUltimasNotasFiscais(IList<NotaEntrada> lista, String descricao)
        {
            try
            {
                this.DescricaoMercadoria = descricao;
                OnPropertyChanged("DescricaoMercadoria");

                // Appends to the collection created in the constructor. Each Add updates the bound
                // list through ObservableCollection's change events.
                foreach (var item in lista)
                {
                    NotasEntrada.Add(item);
                }

                OnPropertyChanged("NotasEntrada");
            }
            catch (Exception ex)
            {
                await base.MostrarMensagemErroEVoltarTelaAnterior(ex);
            }
        }

    }
}
