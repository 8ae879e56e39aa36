using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.View.Relatorios;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Relatorios
{
    public class ProdutoSemGiroResultadoViewModel : AViewModel
    {
        #region Propriedade

        public int Quantidade { get; set; }
        public ObservableCollection<ProdutoSemGiro> ProdutosSemGiro { get; set; }
        public ObservableCollection<ProdutoSemGiro> TodosProdutosSemGiro { get; set; }

        #endregion Propriedade

        #region Construtor

        public ProdutoSemGiroResultadoViewModel() : base(typeof(ProdutoSemGiroResultadoPage))
        {
            ProdutosSemGiro = new ObservableCollection<ProdutoSemGiro>();
        }

        #endregion Construtor

        #region Metodo

        /// <summary>
        /// Matching uses string.Contains, which is ordinal and case-sensitive: "Oleo" matches "Oleo
        /// 20W" but "OLEO" does not. A new collection is assigned and announced instead of editing
        /// the existing one.
        /// </summary>
        public async void FiltrarMercadorias(string descricao)
        {
            try
            {
                IEnumerable<ProdutoSemGiro> listaProdutosSemGiro = TodosProdutosSemGiro.Where(x => x.Descricao.Contains(descricao));

                int sequencia = 1;
                foreach (var item in listaProdutosSemGiro)
                {
                    item.Sequencia = sequencia++;
                }

                // The Where query is lazy and runs again here; it yields the same items in the
                // same order as the numbering loop above.
                ProdutosSemGiro = new ObservableCollection<ProdutoSemGiro>(listaProdutosSemGiro);

                OnPropertyChanged(nameof(ProdutosSemGiro));
            }
            catch (Exception ex)
            {
                string mensagemErro = "Ocorreu um erro ao filtrar os produtos sem giro. Por favor, entre em contato com o Suporte da Exemplo Sistemas.\nMotivo: " + ex.Message;
                await MostrarMensagemErroEVoltarTelaAnterior(mensagemErro);
            }
        }

        public async void BuscarProdutosSemGiro(IList<ProdutoSemGiro> listaProdutos)
        {
            try
            {
                if (listaProdutos != null && listaProdutos.Count > 0)
                {
                    // Quantidade is the count received, and it does not change when
                    // FiltrarMercadorias narrows the visible list.
                    Quantidade = listaProdutos.Count;
                    OnPropertyChanged(nameof(Quantidade));

                    // The full list is sorted by description, and the visible list below is
                    // numbered in that same order.
                    TodosProdutosSemGiro = new ObservableCollection<ProdutoSemGiro>(listaProdutos.OrderBy(x => x.Descricao));

                    int sequencia = 1;
                    foreach (ProdutoSemGiro item in TodosProdutosSemGiro)
                    {
                        item.Sequencia = sequencia++;
                        // Items are appended to the collection created in the constructor, so the
                        // bound list keeps its instance.
                        ProdutosSemGiro.Add(item);
                    }

                    OnPropertyChanged(nameof(ProdutosSemGiro));
                }
                else
                {
                    // Reached only when the list is null or empty; after the alert the page
                    // navigates back.
                    await Application.Current.MainPage.DisplayAlert("TalleVex", "Não há Produtos sem Movimentação no período informado.", "ENTENDI");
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
