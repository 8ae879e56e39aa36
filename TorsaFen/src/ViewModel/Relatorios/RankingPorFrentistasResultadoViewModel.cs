/*
 * Shows the attendant sales ranking. BuscarRankingFrentistas replaces RankingPorFrentistas with a
 * new collection that holds the received rows in the order given, then announces it. When the list
 * is null or empty it shows an alert and navigates back instead. RankingPorFrentistas stays null
 * until the first call.
 */
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.View.Relatorios;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Relatorios
{
    public class RankingPorFrentistasResultadoViewModel : AViewModel
    {
        #region Propriedade

        private ObservableCollection<RankingFrentistasDetalhe> rankingPorFrentistas;

        public ObservableCollection<RankingFrentistasDetalhe> RankingPorFrentistas
        {
            get
            {
                return rankingPorFrentistas;
            }
            set
            {
                rankingPorFrentistas = value;
            }
        }

        #endregion Propriedade

        #region Construtor

        public RankingPorFrentistasResultadoViewModel() : base(typeof(RankingFrentistasResultadoPage))
        {
        }

        #endregion Construtor

        #region Metodo

        public async void BuscarRankingFrentistas(IList<RankingFrentistasDetalhe> listaRankingFrentistas)
        {
            try
            {
                // A new collection is assigned on every call, so a second call does not append to
                // earlier rows; the change is announced only in the filled branch.
                RankingPorFrentistas = new ObservableCollection<RankingFrentistasDetalhe>();

                if (listaRankingFrentistas != null && listaRankingFrentistas.Count > 0)
                {
                    foreach (var item in listaRankingFrentistas)
                    {
                        // Rows keep the order they arrive in; no sorting or ranking is done here.
                        RankingPorFrentistas.Add(item);
                    }

                    OnPropertyChanged(nameof(RankingPorFrentistas));
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("TalleVex", "Não existem dados para o filtro informado.", "ENTENDI");
                    // Returns to the previous page once the user dismisses the alert.
                    await VoltarAnterior();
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
