/*
 * Code-behind for a Xamarin.Forms page with build-time compiled XAML; its constructor only loads
 * that markup.
 */
using TorsaFen.Meta.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Filtro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelecaoTipoTituloPage : ContentPage
    {
        public SelecaoTipoTituloPage()
        {
            // Builds the controls declared in the paired XAML; without this call the page stays
            // empty.
            InitializeComponent();
        }
    }
}
