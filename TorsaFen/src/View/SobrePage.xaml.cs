/*
 * Code-behind for a Xamarin.Forms page whose layout comes from build-compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SobrePage : ContentPage
    {
        public SobrePage()
        {
            // Loads the XAML-declared content; without it the page stays empty.
            InitializeComponent();
        }
    }
}
