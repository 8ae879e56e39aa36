/*
 * Declares a Xamarin.Forms page whose code-behind only loads its XAML-compiled layout when
 * constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using System.Net.Http;

namespace TorsaFen.Meta.View.Relatorios.VendaFinalizadora
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VendaPorFinalizadoraFiltroPage : ContentPage
    {
        public VendaPorFinalizadoraFiltroPage()
        {
            // Builds the XAML-declared controls, which cannot be used before this call.
            InitializeComponent();
        }
    }
}
