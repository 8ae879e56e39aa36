/*
 * Defines a Xamarin.Forms content page whose layout comes from build-time-compiled XAML, loaded
 * when the page is constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Filtro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelecaoEmpresaPage : ContentPage
    {
        public SelecaoEmpresaPage()
        {
            // Builds the controls declared in the XAML; without this call the page shows nothing.
            InitializeComponent();
        }
    }
}
