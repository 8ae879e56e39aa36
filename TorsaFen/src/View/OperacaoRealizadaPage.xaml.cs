/*
 * Xamarin.Forms content page whose layout comes from its XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OperacaoRealizadaPage : ContentPage
    {
        public OperacaoRealizadaPage()
        {
            // Loads the controls declared in the page's XAML.
            InitializeComponent();
        }
    }
}
