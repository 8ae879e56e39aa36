/*
 * Code-behind for a Xamarin.Forms page whose content comes entirely from its build-compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Relatorios.VendaFinalizadora
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VendaPorFinalizadoraResultadoPage : ContentPage
    {
        public VendaPorFinalizadoraResultadoPage()
        {
            // Builds the XAML-declared controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
