/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Relatorios
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VendasTempoRealResultadoPage : ContentPage
    {
        public VendasTempoRealResultadoPage()
        {
            // Builds the XAML-defined content; named elements from the XAML are null until this
            // runs.
            InitializeComponent();
        }
    }
}
