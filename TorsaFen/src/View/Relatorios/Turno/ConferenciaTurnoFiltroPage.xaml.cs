/*
 * Xamarin.Forms page whose content comes entirely from its compiled XAML, with no added logic.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Relatorios.Turno
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConferenciaTurnoFiltroPage : ContentPage
    {
        public ConferenciaTurnoFiltroPage() {
            // Builds the XAML-declared controls, so it must run before they are used.
            InitializeComponent();
        }
    }
}
