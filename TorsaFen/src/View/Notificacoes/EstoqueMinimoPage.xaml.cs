/*
 * Code-behind for a Xamarin.Forms page whose whole layout comes from its compiled XAML.
 */
using TorsaFen.Meta.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Notificacoes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EstoqueMinimoPage : ContentPage
    {
        public EstoqueMinimoPage()
        {
            // Builds the XAML-declared controls; named elements stay null until this call runs.
            InitializeComponent();
        }
    }
}
