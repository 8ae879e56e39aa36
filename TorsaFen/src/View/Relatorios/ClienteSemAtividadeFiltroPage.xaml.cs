/*
 * Xamarin.Forms page with no logic of its own, whose layout comes entirely from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Relatorios
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClienteSemAtividadeFiltroPage : ContentPage
    {
        public ClienteSemAtividadeFiltroPage()
        {
            // Builds the controls declared in the XAML; without this call the page shows nothing.
            InitializeComponent();
        }
    }
}
