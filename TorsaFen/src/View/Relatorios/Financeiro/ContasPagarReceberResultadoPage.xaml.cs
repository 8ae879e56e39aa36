/*
 * Xamarin.Forms page whose content comes entirely from its XAML, which is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Relatorios.Financeiro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContasPagarReceberResultadoPage : ContentPage
    {
        public ContasPagarReceberResultadoPage()
        {
            // Named XAML elements stay null until this call has run.
            InitializeComponent();
        }
    }
}
