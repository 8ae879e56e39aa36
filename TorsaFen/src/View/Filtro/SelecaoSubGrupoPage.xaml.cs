/*
 * Xamarin.Forms XAML code-behind whose constructor only builds the compiled markup.
 */
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Filtro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelecaoSubGrupoPage
    {
        public SelecaoSubGrupoPage()
        {
            // Creates the controls declared in the XAML; without this call none appear.
            InitializeComponent();
        }
    }
}
