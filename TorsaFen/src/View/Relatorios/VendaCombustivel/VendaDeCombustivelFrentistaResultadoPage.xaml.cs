/*
 * Code-behind for a Xamarin.Forms page with compiled XAML; its only logic is loading that markup.
 */
using TorsaFen.Meta.Controls;
using TorsaFen.Meta.ViewModel.Relatorios.VendaCombustivel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Relatorios.VendaCombustivel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class VendaDeCombustivelFrentistaResultadoPage : ContentPage
    {
        public VendaDeCombustivelFrentistaResultadoPage()
        {
            // Builds the controls declared in XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
