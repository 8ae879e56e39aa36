/*
 * A Xamarin.Forms page whose layout is compiled from its XAML at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelecaoEmpresaPadraoPage : ContentPage
    {
        public SelecaoEmpresaPadraoPage()
        {
            // Named XAML elements stay null until this call builds them.
            InitializeComponent();
        }
    }
}
