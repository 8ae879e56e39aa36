/*
 * Root master-detail shell that binds a fresh view model and switches the menu to a popover on
 * UWP. It also exposes its XAML-declared navigation page so other code can push detail pages into
 * it.
 */
using TorsaFen.Meta.ViewModel.Principal;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Principal
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : MasterDetailPage
    {
        public MainPage()
        {
            BindingContext = new MasterViewModel();
            InitializeComponent();

            if (Device.RuntimePlatform == Device.UWP)
                this.MasterBehavior = MasterBehavior.Popover;
        }

        public NavigationPage NavegacaoPrincipal { get { return this.npPrincipal; } }
    }
}
