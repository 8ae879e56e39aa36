/*
 * Xamarin.Forms page whose content comes wholly from its XAML, which is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Relatorios.VendaCombustivel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VendaDeCombustivelFrentistaDetalhesResultadoPage : ContentPage
    {
        public VendaDeCombustivelFrentistaDetalhesResultadoPage()
        {
            // Builds the controls declared in the XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
