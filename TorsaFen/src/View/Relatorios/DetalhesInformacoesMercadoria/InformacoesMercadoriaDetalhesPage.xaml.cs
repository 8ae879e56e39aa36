/*
 * Code-behind for a Xamarin.Forms page with build-time compiled XAML; the constructor only loads
 * that markup.
 */
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Relatorios.DetalhesInformacoesMercadoria
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InformacoesMercadoriaDetalhesPage
    {
        public InformacoesMercadoriaDetalhesPage()
        {
            // Builds the controls declared in the XAML; without this call the page shows nothing.
            InitializeComponent();
        }
    }
}
