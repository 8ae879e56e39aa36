/*
 * Exposes the logo, menu layout and clear button declared in this view's XAML, so pages hosting
 * the header can reach them.
 */
using TorsaFen.Meta.Arquivo;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.View.Base
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Header : ContentView
    {
        public Image Logo { get { return logo; } }
        public StackLayout Menu { get { return menu; } }
        public Button BtnLimpar { get { return btnLimpar; } }
        public Header()
        {
            InitializeComponent();
        }
    }
}
