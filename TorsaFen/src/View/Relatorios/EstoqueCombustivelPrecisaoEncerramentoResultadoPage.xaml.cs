/*
 * Xamarin.Forms page code-behind whose constructor only builds its compiled XAML layout.
 */
using TorsaFen.Meta.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Relatorios
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EstoqueCombustivelPrecisaoEncerramentoResultadoPage : ContentPage
    {
        public EstoqueCombustivelPrecisaoEncerramentoResultadoPage()
        {
            // Named XAML elements stay null until this call creates them.
            InitializeComponent();

   
        }
    }
}
