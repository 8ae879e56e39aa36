/*
 * Defines a Xamarin.Forms page whose compiled XAML layout is loaded on construction, with no other
 * logic.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Relatorios.Financeiro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContasPagarReceberDetalhesResultadoPage : ContentPage
    {
        public ContasPagarReceberDetalhesResultadoPage()
        {
            // Without this call the page's XAML content is never built, so it shows nothing.
            InitializeComponent();
        }
    }
}
