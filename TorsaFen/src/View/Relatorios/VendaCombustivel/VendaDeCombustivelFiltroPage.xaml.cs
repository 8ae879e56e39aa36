/*
 * Code-behind for a Xamarin.Forms page whose layout is declared in XAML and compiled ahead of
 * time.
 */
using Microcharts;
using Microcharts.Forms;
using TorsaFen.Meta.ViewModel;
using SkiaSharp;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Relatorios.VendaCombustivel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VendaDeCombustivelFiltroPage : ContentPage
    {
        public VendaDeCombustivelFiltroPage()
        {
            // Builds the XAML-declared controls; named elements stay null until this call returns.
            InitializeComponent();
        }
    }
}
