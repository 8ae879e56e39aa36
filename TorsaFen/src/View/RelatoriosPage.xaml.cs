/*
 * Xamarin.Forms page code-behind whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RelatoriosPage : ContentPage
    {
        public RelatoriosPage()
        {
            // Builds the XAML-declared controls; without this call the page stays empty.
            InitializeComponent();
        }
    }
}
