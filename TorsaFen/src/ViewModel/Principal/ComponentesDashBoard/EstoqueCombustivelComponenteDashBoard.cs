/*
 * Loads every fuel of the user's company through the REST client and appends each one to
 * Combustiveis, or a single placeholder row when the result is empty or the call throws. Each
 * change to the bound state is posted to the main thread: first the busy flag, then the rows, then
 * the height and the cleared flag. After each of these posts the parent view model is notified.
 * The load only appends, so the caller runs LimparDados before a reload, or the earlier rows stay
 * in the list.
 */
using Microcharts;
using Microcharts.Forms;
using TorsaFen.Meta.Cliente;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Modelo.Enumerable;
using SkiaSharp;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Principal.ComponentesDashBoard
{
    /// <summary>
    /// Dashboard panel listing tank stock per fuel. The date range is not used: every fuel of the
    /// user's company is loaded.
    /// </summary>
    public class EstoqueCombustivelComponenteDashBoard : IComponenteDashBoard
    {
        public IUsuario Usuario { get; set; }
        public int AlturaComponenteTanque { get; set; }
        public bool IsBusyCombustivel { get; set; }
        public ObservableCollection<Combustivel> Combustiveis { get; set; }
        public bool IsNotBusyCombustivel { get { return !IsBusyCombustivel; } }


        public EstoqueCombustivelComponenteDashBoard(IUsuario usuario)
        {
            InicializaComponentes(usuario);
        }

        public async Task CarregarDashBoardComponente(HomeViewModel viewModelPai, DateTime dataInicio, DateTime dataTermino)
        {
            try
            {
                // The busy flag is posted before the await, so the view can show loading while the
                // query runs.
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsBusyCombustivel = true;
                    AtualizarVisualizacao(viewModelPai);
                });

                // A null Usuario or Empresa throws here, and the catch block turns that into the
                // placeholder row.
                var consulta = await FactoryClienteRest.Instancia.Combustivel.ObterTodosCombustiveis(Usuario.Empresa.IdEmpresa);

                Device.BeginInvokeOnMainThread(() =>
                 {
                     // A null or empty result takes the placeholder branch, so the list always
                     // ends with at least one row.
                     if (consulta != null && consulta.Count > 0)
                     {
                         foreach (var combustivel in consulta)
                         {
                             // Rows are added one at a time, so the ObservableCollection raises
                             // one change for each fuel.
                             Combustiveis.Add(combustivel);
                         }
                     }
                     else
                     {
                         // A text placeholder row keeps the list from being empty when there are
                         // no tanks.
                         Combustiveis.Add(new Combustivel() { DescricaoCombustivel = "Ops, não existem tanques", Saldo = 0 });
                     }
                 });
            }
            catch (Exception)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // A failed load shows the same placeholder as an empty result.
                    Combustiveis.Add(new Combustivel() { DescricaoCombustivel = "Ops, não existem tanques", Saldo = 0 });
                });
            }
            finally
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Each row gets 25 units of height, including the placeholder row.
                    AlturaComponenteTanque = 25 * Combustiveis.Count;
                    IsBusyCombustivel = false;
                    AtualizarVisualizacao(viewModelPai);
                });
            }
        }

        /// <summary>
        /// The list is cleared on the main thread. AlturaComponenteTanque is not reset here; the
        /// next load recomputes it.
        /// </summary>
        public void LimparDados()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                Combustiveis.Clear();
            });
        }
        private void AtualizarVisualizacao(HomeViewModel viewModelPai)
        {
            viewModelPai.OnPropertyChanged("ComponenteEstoqueCombustivel");
        }

        /// <summary>
        /// Only the constructor calls this. The collection is created once and then only cleared or
        /// added to, so bindings to it stay attached across loads.
        /// </summary>
        void InicializaComponentes(IUsuario usuario)
        {
            Usuario = usuario;
            Combustiveis = new ObservableCollection<Combustivel>();
        }
    }
}
