/*
 * A Xamarin.Forms page whose whole layout comes from its XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Relatorios
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProjecaoVendaResultadoPage : ContentPage
    {
        public ProjecaoVendaResultadoPage()
        {
            // Builds the controls declared in the XAML; none exist before this call.
            InitializeComponent();
        }
    }
}
