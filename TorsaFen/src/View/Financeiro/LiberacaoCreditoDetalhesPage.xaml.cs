/*
 * Code-behind for a credit-release details page: it builds the compiled XAML layout and, when
 * either online-limit entry loses focus, asks the bound view model to refresh the matching limit
 * field.
 */
using TorsaFen.Meta.ViewModel.Financeiro;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Financeiro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LiberacaoCreditoDetalhesPage : ContentPage
    {
        public LiberacaoCreditoDetalhesPage()
        {
            InitializeComponent();
        }

        private void txmLimiteOnlinePrazo_Unfocused(object sender, FocusEventArgs e)
        {
            // The BindingContext must already be this view model type, since the cast otherwise
            // yields null and the next call fails.
            var viewmodel = this.BindingContext as LiberacaoCreditoDetalhesViewModel;
            viewmodel.AtualizarCampoLimitePrazo();

        }

        private void txmLimiteOnlineCheque_Unfocused(object sender, FocusEventArgs e)
        {
            // Same hand-off as the term limit, but for the cheque limit.
            var viewmodel = this.BindingContext as LiberacaoCreditoDetalhesViewModel;
            viewmodel.AtualizarCampoLimiteCheque();

        }
    }
}
