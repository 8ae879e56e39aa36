/*
 * Code-behind for a content page whose XAML layout is compiled at build time and built on
 * construction.
 */
using TorsaFen.Meta.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Filtro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelecaoTipoCustoPage : ContentPage
    {
        public SelecaoTipoCustoPage()
        {
            // Creates the controls declared in the page's XAML; any named element fields stay null
            // until this runs.
            InitializeComponent();
        }
    }
}
