/*
 * Holds merchandise report results as a full set and a visible subset. BuscarInformacoesMercadoria
 * fills both from the query result, and FiltrarMercadorias rebuilds the visible subset from the
 * full set by description. Selecting an item opens the details page, with the record passed as the
 * navigation argument.
 */
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.View.Relatorios.DetalhesInformacoesMercadoria;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Relatorios.InformacoesMercadorias
{
    public class InformacoesMercadoriaResultadoViewModel : AViewModel
    {
        public Command<InformacoesMercadoria> ComandoSelecionarMercadoria { get; set; }
        public ObservableCollection<InformacoesMercadoria> InformacoesMercadorias { get; set; }
        /// <summary>
        /// The full result set. It is assigned only in BuscarInformacoesMercadoria, and filtering
        /// always starts from it.
        /// </summary>
        public ObservableCollection<InformacoesMercadoria> TodasInformacoesMercadorias { get; set; }

        public InformacoesMercadoriaResultadoViewModel() : base(typeof(InformacoesMercadoriaResultadoPage))
        {
            this.InformacoesMercadorias = new ObservableCollection<InformacoesMercadoria>();
            this.ComandoSelecionarMercadoria = new Command<InformacoesMercadoria>(this.EventoSelecionarInformacoesMercadoria);
        }

        public async void FiltrarMercadorias(String descricao)
        {
            try
            {

                // String.Contains is ordinal and case-sensitive, so "oleo" does not match "OLEO".
                // A new collection instance replaces the old one, which is why the property change
                // is raised.
                this.InformacoesMercadorias = new ObservableCollection<InformacoesMercadoria>(TodasInformacoesMercadorias.Where(x => x.DescricaoMercadoria.Contains(descricao)));
                OnPropertyChanged("InformacoesMercadorias");
            }
            catch (Exception ex)
            {
                String mensagem = "Ocorreu um erro ao filtrar as informações de mercadoria. Por favor, entre em contato com o Suporte da Meta Tecnologia.\n" + "Motivo: " + ex.Message;
                await base.MostrarMensagemErroEVoltarTelaAnterior(mensagem);
            }
        }

        public async void BuscarInformacoesMercadoria(IList<InformacoesMercadoria> lista)
        {
            try
            {
                // A null or empty list shows an alert and goes back to the filter page.
                if (lista != null && lista.Count > 0)
                {
                    TodasInformacoesMercadorias = new ObservableCollection<InformacoesMercadoria>(lista);
                    foreach (var item in lista)
                    {
                        InformacoesMercadorias.Add(item);
                    }

                    OnPropertyChanged("InformacoesMercadorias");
                }
                else
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("TalleVex", "Não há mercadorias para o filtro selecionado.", "ENTENDI");
                    await base.VoltarAnterior();
                }
            }
            catch (Exception ex)
            {
                await base.MostrarMensagemErroEVoltarTelaAnterior(ex);
            }
        }

        private async void EventoSelecionarInformacoesMercadoria(InformacoesMercadoria informacoesMercadoria)
        {
            // Passes the tapped record as the navigation argument.
            await Navegar(typeof(InformacoesMercadoriaDetalhesViewModel), informacoesMercadoria);
        }
    }
}
