/*
 * Code-behind for a Xamarin.Forms content page whose XAML markup is compiled at build time.
 */
using TorsaFen.Meta.ViewModel.Relatorios;
using System.Xml.Serialization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace TorsaFen.Meta.View.Relatorios
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClienteCurvaABCResultadoPage : ContentPage
    {
        public ClienteCurvaABCResultadoPage()
        {
            // Builds the controls declared in the page's XAML, so named elements can be used only
            // after this call.
            InitializeComponent();
        }
    }
}
