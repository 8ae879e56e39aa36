using TorsaFen.Meta.ViewModel.Relatorios.InformacoesMercadorias;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Relatorios.DetalhesInformacoesMercadoria
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InformacoesMercadoriaResultadoPage : ContentPage
    {
        public InformacoesMercadoriaResultadoPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Bound in the XAML to the search bar's TextChanged, so it runs on every keystroke and
        /// clear; the view model narrows InformacoesMercadorias.
        /// </summary>
        private void EventoTextChanged(object sender, TextChangedEventArgs e)
        {
            var viewModel = BindingContext as InformacoesMercadoriaResultadoViewModel;
            // The filter text is passed upper-cased, so matching in FiltrarMercadorias is
            // case-insensitive only if the item descriptions it compares are upper-case too. A
            // cleared bar (null) filters by the empty text, which shows the whole list again.
            viewModel.FiltrarMercadorias((e.NewTextValue ?? string.Empty).ToUpper());
        }
    }
}
