/*
 * Code-behind for a Xamarin.Forms page whose layout is declared and compiled from XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Filtro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelecaoParceiroNegocioUnicoPage : ContentPage
    {
        public SelecaoParceiroNegocioUnicoPage()
        {
            // Builds the XAML-declared controls; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
