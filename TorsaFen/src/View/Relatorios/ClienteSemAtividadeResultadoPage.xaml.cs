/*
 * Code-behind for a Xamarin.Forms page whose whole layout comes from its XAML, compiled at build
 * time.
 */
using TorsaFen.Meta.Controls;


using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Relatorios
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClienteSemAtividadeResultadoPage : ContentPage
    {
        public ClienteSemAtividadeResultadoPage()
        {
            // Builds the controls declared in XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
