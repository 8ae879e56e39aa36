/*
 * Code-behind for a Xamarin.Forms page whose layout lives in compiled XAML; it adds no logic.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Relatorios.VendaMercadoria
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VendaDeMercadoriaFiltroPage : ContentPage
    {
        public VendaDeMercadoriaFiltroPage()
        {
            // Builds the XAML-defined controls, so named elements are null until this call runs.
            InitializeComponent();
        }
    }
}
