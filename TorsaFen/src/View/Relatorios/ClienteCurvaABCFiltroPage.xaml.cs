/*
 * Code-behind for a Xamarin.Forms page whose layout is compiled from its XAML.
 */
using TorsaFen.Meta.ViewModel.Relatorios;
using TorsaFen.Meta.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Relatorios
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClienteCurvaABCFiltroPage : ContentPage
    {
        public ClienteCurvaABCFiltroPage()
        {
            // Loads the XAML-declared controls; without this call the page would have no content.
            InitializeComponent();
        }
    }
}
