/*
 * Shows a single fuel sales projection. BuscarProjecaoVendaCombustivel takes the first item of the
 * list it receives, stamps it with the requested date range and announces ProjecaoVenda. Until
 * then, bindings see the empty ProjecaoVendaCombustivel created in the constructor.
 */
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.View.Relatorios;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Relatorios
{
    public class ProjecaoVendaResultadoViewModel : AViewModel
    {
        #region Propriedade

        public ProjecaoVendaCombustivel ProjecaoVenda { get; set; }

        #endregion Propriedade

        #region Construtor

        public ProjecaoVendaResultadoViewModel() : base(typeof(ProjecaoVendaResultadoPage))
        {
            ProjecaoVenda = new ProjecaoVendaCombustivel();
        }

        #endregion Construtor

        #region Metodo

        public async void BuscarProjecaoVendaCombustivel(IList<ProjecaoVendaCombustivel> listaProjecaoVenda, DateTime dataInicio, DateTime dataTermino)
        {
            try
            {
                if (listaProjecaoVenda != null && listaProjecaoVenda.Count > 0)
                {
                    // Only the first element is shown; any further items in the list are ignored.
                    ProjecaoVenda = listaProjecaoVenda.FirstOrDefault();
                    // The dates are written onto the received object itself, not onto a copy made
                    // here.
                    ProjecaoVenda.DataInicio = dataInicio;
                    ProjecaoVenda.DataTermino = dataTermino;

                    OnPropertyChanged(nameof(ProjecaoVenda));
                }
                else
                {
                    // This branch stays on the page after the alert and keeps the previous
                    // ProjecaoVenda.
                    await Application.Current.MainPage.DisplayAlert("TalleVex", "Não há dados de venda para o filtro selecionado.", "ENTENDI");
                }
            }
            catch (Exception ex)
            {
                await MostrarMensagemErroEVoltarTelaAnterior(ex);
            }
        }

        #endregion Metodo
    }
}
