/*
 * Builds the page from its compiled XAML, then binds it to a fresh NotificacoesViewModel.
 */
using TorsaFen.Meta.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificacoesPage : ContentPage
    {
        public NotificacoesPage()
        {
            InitializeComponent();
            // Each construction of the page creates its own view model instance.
            BindingContext = new NotificacoesViewModel();
        }
    }
}
