/*
 * Fills a bindable list of fuel sales for a detail page from the parameters passed at navigation:
 * the list first, then two dates. An empty or missing list shows an alert and goes back to the
 * previous screen. Carregando stays true until loading ends, whichever path it takes.
 */
using TorsaFen.Meta.Modelo.Relatorios;
using TorsaFen.Meta.View.Relatorios.VendaCombustivel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Relatorios.VendaFinalizadora
{
    public class VendaCombustivelFentistaDetalhesResultadoViewModel : AViewModel
    {
        public bool Carregando { get; set; }

        private DateTime Inicio { get; set; }
        private DateTime Termino { get; set; }

        public ObservableCollection<VendaCombustivelDTO> VendasCombustivel { get; set; }

        public VendaCombustivelFentistaDetalhesResultadoViewModel(params object[] parametros) : base(typeof(VendaDeCombustivelFrentistaDetalhesResultadoPage))
        {
            this.Carregando = true;

            VendasCombustivel = new ObservableCollection<VendaCombustivelDTO>();

            // "as" yields null for a wrong type, which the loader treats like an empty list; the
            // two date casts instead throw if those slots are null or not DateTime.
            var vendasCombustivel = parametros[0] as IList<VendaCombustivelDTO>;
            this.Inicio = (DateTime)parametros[1];
            this.Termino = (DateTime)parametros[2];

            // Called without await from the constructor; with a non-empty list no await is
            // reached, so the collection is filled before the constructor returns.
            CarregarVendasCombustivel(vendasCombustivel);
        }

        public async void CarregarVendasCombustivel(IList<VendaCombustivelDTO> lista)
        {
            try
            {
                if (lista != null && lista.Count > 0)
                {
                    foreach (var item in lista)
                    {
                        this.VendasCombustivel.Add(item);
                    }

                    OnPropertyChanged("VendasCombustivel");
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("TalleVex", "Não existem dados para o filtro informado.", "ENTENDI");
                    await this.VoltarAnterior();
                }
            }
            catch (Exception ex)
            {
                await MostrarMensagemErroEVoltarTelaAnterior(ex);
            }
            finally
            {
                // Runs on success, on empty input and on error alike, and is raised by name
                // because Carregando is a plain auto-property.
                this.Carregando = false;
                this.OnPropertyChanged("Carregando");
            }
        }
    }
}
