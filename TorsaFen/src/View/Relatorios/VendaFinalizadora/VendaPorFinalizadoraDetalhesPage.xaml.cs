using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Relatorios.VendaFinalizadora
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VendaPorFinalizadoraDetalhesPage : ContentPage
    {
        /// <summary>
        /// Sets no BindingContext, so the caller must supply one exposing Finalizadora and
        /// DetalhesFinalizadora.
        /// </summary>
        public VendaPorFinalizadoraDetalhesPage()
        {
            // Must run first; it builds the XAML tree and the bound controls.
            InitializeComponent();
        }
    }
}
