/*
 * Defines a page whose content comes entirely from its XAML markup, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Notificacoes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AfericaoDetalhesPage : ContentPage
    {
        public AfericaoDetalhesPage()
        {
            // Builds the controls declared in the XAML; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
