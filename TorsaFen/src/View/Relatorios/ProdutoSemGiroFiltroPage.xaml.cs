/*
 * Code-behind for a content page whose constructor only builds the page from its compiled XAML.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Relatorios
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProdutoSemGiroFiltroPage : ContentPage
    {
        public ProdutoSemGiroFiltroPage()
        {
            // Creates the controls declared in the XAML, so it must run before any of them is
            // used.
            InitializeComponent ();
        }
    }
}
