/*
 * Code-behind for a Xamarin.Forms content page; its constructor only builds the layout declared in
 * the page's XAML.
 */
using Microcharts.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Relatorios.VendaCombustivel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VendaDeCombustivelResultadoPage : ContentPage
    {
        public VendaDeCombustivelResultadoPage()
        {
            InitializeComponent();
        }
    }
}
