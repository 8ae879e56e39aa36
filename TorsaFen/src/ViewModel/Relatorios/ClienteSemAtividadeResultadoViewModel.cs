/*
 * Result screen for partners without activity. It receives the list from the filter screen, shows
 * how many there are and lists them in name order with a sequence number starting at 1.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Xamarin.Forms;

using TorsaFen.Meta.Modelo.Financeiro;
using TorsaFen.Meta.View.Relatorios;

namespace TorsaFen.Meta.ViewModel.Relatorios
{
    public class ClienteSemAtividadeResultadoViewModel : AViewModel
    {
        public int Quantidade { get; set; }

        public ObservableCollection<ParceiroNegocioSemMovimento> ParceirosSemMovimento { get; set; }

        public ClienteSemAtividadeResultadoViewModel() : base(typeof(ClienteSemAtividadeResultadoPage))
        {
            ParceirosSemMovimento = new ObservableCollection<ParceiroNegocioSemMovimento>();
        }

        public async void BuscarParceirosSemMovimento(IList<ParceiroNegocioSemMovimento> listaParceiros)
        {
            try
            {
                if (listaParceiros != null && listaParceiros.Count > 0)
                {
                    // Quantidade is a plain property, so its change is raised by hand right after
                    // it is set.
                    Quantidade = listaParceiros.Count;

                    OnPropertyChanged("Quantidade");

                    int sequencia = 1;

                    // Numbers follow the sorted order, not the input order: names Beta, Alfa
                    // become Alfa 1 and Beta 2. The numbers are written onto the objects passed
                    // in.
                    foreach (var parceiro in listaParceiros.OrderBy(x => x.NomeRazao))
                    {
                        parceiro.Sequencia = sequencia++;

                        ParceirosSemMovimento.Add(parceiro);
                    }

                    OnPropertyChanged("ParceirosSemMovimento");
                }
                else
                {
                    // A null or empty list shows a notice and leaves the screen at once.
                    await Application.Current.MainPage.DisplayAlert("TalleVex", "Não há Parceiros sem Movimentação no período informado.", "ENTENDI");

                    await VoltarAnterior();
                }
            }
            catch (Exception ex)
            {
                await MostrarMensagemErroEVoltarTelaAnterior(ex);
            }
        }
    }
}
