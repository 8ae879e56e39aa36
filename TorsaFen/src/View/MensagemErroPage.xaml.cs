/*
 * Page whose XAML layout is compiled ahead of time and loaded on construction.
 */
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MensagemErroPage
    {
        public MensagemErroPage()
        {
            // Named XAML elements stay null until this call builds them.
            InitializeComponent();
        }
    }
}
