/*
 * Code-behind for a Xamarin.Forms page whose only work is loading its XAML-compiled layout.
 */
using TorsaFen.Meta.Controls;
using TorsaFen.Meta.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Relatorios.DetalhesInformacoesMercadoria
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InformacoesMercadoriaPrecoCustoPage : ContentPage
    {
        public InformacoesMercadoriaPrecoCustoPage()
        {
            // Builds the XAML-declared controls, so named elements stay null until this call runs.
            InitializeComponent();

        }
    }
}
