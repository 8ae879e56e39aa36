/*
 * Code-behind for a Xamarin.Forms page; its constructor only loads the layout defined in XAML.
 */
using TorsaFen.Meta.ViewModel.Relatorios.Financeiro;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Relatorios.Financeiro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContasPagarReceberFiltroPage : ContentPage
    {
        public ContasPagarReceberFiltroPage()
        {
            // Builds the XAML-declared controls, so code touching them must come after this call.
            InitializeComponent();

        }
    }
}
