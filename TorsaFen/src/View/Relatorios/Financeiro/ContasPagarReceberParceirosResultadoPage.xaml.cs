/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Relatorios.Financeiro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContasPagarReceberParceirosResultadoPage : ContentPage
    {
        public ContasPagarReceberParceirosResultadoPage()
        {
            // Builds the XAML-declared controls, so it must run before any named element is used.
            InitializeComponent();
        }
    }
}
