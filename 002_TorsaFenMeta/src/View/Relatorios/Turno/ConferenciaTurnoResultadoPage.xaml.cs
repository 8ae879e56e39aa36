using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Relatorios.Turno
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConferenciaTurnoResultadoPage : ContentPage
    {
        /// <summary>
        /// Layout comes from the compiled XAML; this page adds no behaviour of its own.
        /// </summary>
        public ConferenciaTurnoResultadoPage()
        {
            // Must run first so XAML-defined elements exist before any use.
            InitializeComponent();
        }
    }
}
