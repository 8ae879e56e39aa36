/*
 * A Xamarin.Forms page whose content comes entirely from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Notificacoes
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificacaoTrocaPrecoPage : ContentPage
    {

        public NotificacaoTrocaPrecoPage()
        {
            // Builds the XAML-declared controls; they are unavailable until this runs.
            InitializeComponent();
        }
           
    }
}
