/*
 * Builds the page from its compiled XAML, then binds it to a new
 * ProdutoCurvaABCResultadoViewModel.
 */
using TorsaFen.Meta.ViewModel.Relatorios;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Relatorios
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProdutoCurvaABCResultadoPage : ContentPage
    {
        public ProdutoCurvaABCResultadoPage()
        {
            InitializeComponent();

            // Each page instance gets its own view model.
            BindingContext = new ProdutoCurvaABCResultadoViewModel();
        }
    }
}
