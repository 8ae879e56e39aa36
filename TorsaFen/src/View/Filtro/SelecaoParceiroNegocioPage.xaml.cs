/*
 * Xamarin.Forms page whose layout comes from compiled XAML, with no logic beyond loading it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Filtro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelecaoParceiroNegocioPage : ContentPage
    {
        public SelecaoParceiroNegocioPage()
        {
            // Builds the controls declared in XAML, so nothing may use them before this call.
            InitializeComponent();
        }



    }
}
