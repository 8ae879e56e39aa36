/*
 * Code-behind for a XAML page with compiled markup; it adds no behavior beyond loading that
 * markup.
 */
using TorsaFen.Meta.ViewModel.Relatorios;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Relatorios
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VendasTempoRealFiltroPage : ContentPage
    {
        public VendasTempoRealFiltroPage()
        {
            // Builds the controls declared in the page's XAML.
            InitializeComponent();
        }
    }
}
