using TorsaFen.Meta.Controls;
using TorsaFen.Meta.ViewModel.Financeiro;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Financeiro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LiberacaoCreditoFiltroPage : ContentPage
    {
        public LiberacaoCreditoFiltroPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Wired to the SearchBar's TextChanged in the XAML. Each keystroke refilters the partners,
        /// passing the text upper-cased with the current culture; a cleared bar (null) passes the
        /// empty text.
        /// </summary>
        void EventoTextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e) 
        {
            (BindingContext as LiberacaoCreditoFiltroViewModel).FiltrarParceitos((e.NewTextValue ?? string.Empty).ToUpper());
        }
    }
}
