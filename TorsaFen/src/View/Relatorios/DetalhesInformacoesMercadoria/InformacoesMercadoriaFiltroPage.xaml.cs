/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time; the constructor only
 * loads that markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Relatorios.DetalhesInformacoesMercadoria
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InformacoesMercadoriaFiltroPage : ContentPage
    {
        public InformacoesMercadoriaFiltroPage()
        {
            InitializeComponent();
        }
    }
}
