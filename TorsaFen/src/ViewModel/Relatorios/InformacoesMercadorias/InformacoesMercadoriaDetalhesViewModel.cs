/*
 * Turns one merchandise record into six fixed label/value rows for display, and only the
 * cost-price row is flagged ContemDetalhes. Selecting a row fetches the latest entry invoices for
 * the record's IdEmpresa and IdCombustivel through the REST client. If there are any, it opens the
 * cost-price page and hands it the list together with the merchandise description; otherwise it
 * shows an alert. The handler does not read ContemDetalhes, so any row passed to the command
 * triggers the fetch.
 */
using TorsaFen.Meta.View.Relatorios.DetalhesInformacoesMercadoria;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Relatorios.InformacoesMercadorias
{
    public class InformacoesMercadoriaDetalhesViewModel : AViewModel
    {
        public String DescricaoMercadoria { get; set; }
        public Command<ItemDetalhesMercadoria> ComandoSelecionarMercadoria { get; set; }

        /// <summary>
        /// The backing field only stores the collection. Its setter raises no change notification,
        /// so the collection should be assigned before the page binds, as the constructor does.
        /// </summary>
        private ObservableCollection<ItemDetalhesMercadoria> detalhesInformacoesMercadoria;
        public ObservableCollection<ItemDetalhesMercadoria> DetalhesInformacoesMercadoria
        {
            get
            {
                return this.detalhesInformacoesMercadoria;
            }
            set
            {
                this.detalhesInformacoesMercadoria = value;
            }
        }

        /// <summary>
        /// Receives the record directly as a constructor argument.
        /// InformacoesMercadoriaResultadoViewModel passes it as the navigation parameter. Rows
        /// appear in the order they are added here.
        /// </summary>
        public InformacoesMercadoriaDetalhesViewModel(Modelo.InformacoesMercadoria informacoesMercadoria) : base(typeof(InformacoesMercadoriaDetalhesPage))
        {
            DescricaoMercadoria = informacoesMercadoria.DescricaoMercadoria;
            DetalhesInformacoesMercadoria = new ObservableCollection<ItemDetalhesMercadoria>();

            // Each row holds a reference back to the full record, so the selection handler can
            // reach its ids without extra state on the view model.
            DetalhesInformacoesMercadoria.Add(new ItemDetalhesMercadoria() { InformacoesMercadoria = informacoesMercadoria, Texto = "GRUPO", Valor = informacoesMercadoria.DescricaoGrupo });
            DetalhesInformacoesMercadoria.Add(new ItemDetalhesMercadoria() { InformacoesMercadoria = informacoesMercadoria, Texto = "SUB-GRUPO", Valor = informacoesMercadoria.DescricaoSubGrupo });
            // Already-formatted proxy strings are used as values. ContemDetalhes is set only on
            // this row.
            DetalhesInformacoesMercadoria.Add(new ItemDetalhesMercadoria() { InformacoesMercadoria = informacoesMercadoria, Texto = "PREÇO DE CUSTO", Valor = informacoesMercadoria.PrecoCustoProxy,  ContemDetalhes = true});
            DetalhesInformacoesMercadoria.Add(new ItemDetalhesMercadoria() { InformacoesMercadoria = informacoesMercadoria, Texto = "PREÇO DE VENDA", Valor = informacoesMercadoria.PrecoVendaProxy });
            DetalhesInformacoesMercadoria.Add(new ItemDetalhesMercadoria() { InformacoesMercadoria = informacoesMercadoria, Texto = "ESTOQUE", Valor = informacoesMercadoria.SaldoProxy });
            DetalhesInformacoesMercadoria.Add(new ItemDetalhesMercadoria() { InformacoesMercadoria = informacoesMercadoria, Texto = "TIPO MERCADORIA", Valor = informacoesMercadoria.TipoMercadoria });

            this.ComandoSelecionarMercadoria = new Command<ItemDetalhesMercadoria>(this.EventoSelecionarMercadoria);
        }

        /// <summary>
        /// A null item does nothing. Failures show the error and return to the previous screen.
        /// </summary>
        private async void EventoSelecionarMercadoria(ItemDetalhesMercadoria itemDetalhes)
        {
            try
            {

                if (itemDetalhes != null)
                {
                    Modelo.InformacoesMercadoria informacoesMercadoria = itemDetalhes.InformacoesMercadoria;
                    IList<Modelo.NotaEntrada> lista = await Cliente.FactoryClienteRest.Instancia.RelatoriosMercadoria.ObterUltimasNotasEntrada(informacoesMercadoria.IdEmpresa, informacoesMercadoria.IdCombustivel);

                    // A null or empty result falls through to the alert, which names the record's
                    // TipoMercadoria.
                    if (lista != null && lista.Count > 0)
                    {

                        InformacoesMercadoriaPrecoCustoViewModel informacoesMercadoriaViewModel = await this.Navegar(typeof(InformacoesMercadoriaPrecoCustoViewModel)) as InformacoesMercadoriaPrecoCustoViewModel;
                        // The target view model is filled after navigation, using the description
                        // stored at construction.
                        informacoesMercadoriaViewModel.BuscarUltimasNotasFiscais(lista, this.DescricaoMercadoria);
                        // Return skips the "no invoices" alert below.
                        return;
                    }
                    await Application.Current.MainPage.DisplayAlert("TalleVex","Não há notas para o "+ informacoesMercadoria.TipoMercadoria +" selecionado.", "ENTENDI");                    
                }
            }
            catch (Exception ex)
            {
                await base.MostrarMensagemErroEVoltarTelaAnterior(ex);
            }
        }
    }

    /// <summary>
    /// Row model for the details list: a label, an already-formatted value, a flag for the row with
    /// details, and the source record.
    /// </summary>
    public class ItemDetalhesMercadoria
    {
        public String Texto { get; set; }
        public String Valor { get; set; }
        public bool ContemDetalhes { get; set; }
        public Modelo.InformacoesMercadoria InformacoesMercadoria { get; set; }
    }
}
