/*
 * Loads this page's compiled XAML layout, then sets a new results view model as its binding
 * source.
 */
using TorsaFen.Meta.ViewModel.Relatorios;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Relatorios
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RankingFrentistasResultadoPage : ContentPage
    {
        public RankingFrentistasResultadoPage()
        {
            InitializeComponent();

            // Each new page gets its own view model instance.
            this.BindingContext = new RankingPorFrentistasResultadoViewModel();

        }
    }
}
