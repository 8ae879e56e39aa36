/*
 * Shows real-time fuel sales handed in through BuscarVendas, split by the Gerenciador flag into
 * two derived lists. It gives totals of sales and litres for all rows and for each part. Every
 * total and both split lists are computed from VendasTempoReal on each read. For that reason
 * BuscarVendas raises a change notification for each of them after adding the rows.
 */
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.View.Relatorios;
using TorsaFen.Meta.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;

namespace TorsaFen.Meta.ViewModel.Relatorios
{
    public class VendasTempoRealResultadoViewModel : AViewModel
    {
        private ObservableCollection<VendasTempoRealDetalhe> vendasTempoReal;

        public string TotalVenda
        {
            get
            {
                // An empty or null list gives the fixed text "0,000"; otherwise the sum is
                // formatted with two decimals. For example, under pt-BR, rows with TotalVendas 100
                // (Gerenciador false) and 30 (true) give "130,00" here, "100,00" for retaguarda
                // and "30,00" for gerenciador.
                if (this.VendasTempoReal == null || this.VendasTempoReal.Count <= 0) return "0,000";
                return this.VendasTempoReal.Sum(x => x.TotalVendas).ToString("N2", CultureInfo.CurrentCulture);
            }
        }

        public string TotalLitros
        {
            get
            {
                if (this.VendasTempoReal == null || this.VendasTempoReal.Count <= 0) return "0,000";
                return this.VendasTempoReal.Sum(x => x.TotalLitros).ToString("N2", CultureInfo.CurrentCulture);
            }
        }

        public string TotalVendaRetaguarda
        {
            get
            {
                // Each read builds the filtered collection again through VendasRetaguarda before
                // summing.
                if (this.VendasRetaguarda == null || this.VendasRetaguarda.Count <= 0) return "0,000";
                return this.VendasRetaguarda.Sum(x => x.TotalVendas).ToString("N2", CultureInfo.CurrentCulture);
            }
        }

        public string TotalLitrosRetaguarda
        {
            get
            {
                if (this.VendasRetaguarda == null || this.VendasRetaguarda.Count <= 0) return "0,000";
                return this.VendasRetaguarda.Sum(x => x.TotalLitros).ToString("N2", CultureInfo.CurrentCulture);
            }
        }

        public string TotalVendaGerenciador
        {
            get
            {
                if (this.VendasGerenciador == null || this.VendasGerenciador.Count <= 0) return "0,000";
                return this.VendasGerenciador.Sum(x => x.TotalVendas).ToString("N2", CultureInfo.CurrentCulture);
            }
        }

        public string TotalLitrosGerenciador
        {
            get
            {
                if (this.VendasGerenciador == null || this.VendasGerenciador.Count <= 0) return "0,000";
                return this.VendasGerenciador.Sum(x => x.TotalLitros).ToString("N2", CultureInfo.CurrentCulture);
            }
        }

        public ObservableCollection<VendasTempoRealDetalhe> VendasTempoReal { get => vendasTempoReal; set => vendasTempoReal = value; }

        public ObservableCollection<VendasTempoRealDetalhe> VendasRetaguarda
        {
            // Returns a fresh collection on each read, so adding to it does not change
            // vendasTempoReal.
            get => new ObservableCollection<VendasTempoRealDetalhe>(vendasTempoReal.Where(x => !x.Gerenciador));
        }

        public ObservableCollection<VendasTempoRealDetalhe> VendasGerenciador
        {
            get => new ObservableCollection<VendasTempoRealDetalhe>(vendasTempoReal.Where(x => x.Gerenciador));
        }

        public VendasTempoRealResultadoViewModel() : base(typeof(VendasTempoRealResultadoPage))
        {
            // Created empty so that the totals and split lists can be read before BuscarVendas
            // runs.
            VendasTempoReal = new ObservableCollection<VendasTempoRealDetalhe>();
        }

        public async void BuscarVendas(IList<VendasTempoRealDetalhe> vendasFiltradas)
        {
            try
            {
                // Rows are appended to whatever the collection already holds rather than replacing
                // it.
                foreach (var item in vendasFiltradas)
                {
                    VendasTempoReal.Add(item);
                }

                // The split lists and totals have no stored values, so raising their names is what
                // makes bindings read the new rows.
                OnPropertyChanged("VendasRetaguarda");
                OnPropertyChanged("VendasGerenciador");
                OnPropertyChanged("TotalVenda");
                OnPropertyChanged("TotalLitros");
                OnPropertyChanged("TotalVendaRetaguarda");
                OnPropertyChanged("TotalLitrosRetaguarda");
                OnPropertyChanged("TotalVendaGerenciador");
                OnPropertyChanged("TotalLitrosGerenciador");
            }
            catch (Exception ex)
            {
                await MostrarMensagemErroEVoltarTelaAnterior(ex);
            }
        }
    }
}
