/*
 * Code-behind for a content page compiled from XAML; its constructor only builds the markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Principal.Mensagem
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MensagensUsuarioPage : ContentPage
    {
        public MensagensUsuarioPage()
        {
            // Named XAML elements stay null until this call creates them.
            InitializeComponent();
        }
    }
}
