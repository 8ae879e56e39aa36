using System;

using TorsaFen.Meta.ViewModel.Relatorios;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Relatorios
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProdutoSemGiroResultadoPage : ContentPage
    {
        public ProdutoSemGiroResultadoPage()
        {
            // Must run first so the XAML controls and handlers exist.
            InitializeComponent();
        }

        private void EventoTextChanged(object sender, TextChangedEventArgs e)
        {
            var vm = BindingContext as ProdutoSemGiroResultadoViewModel;
            // Upper-casing the search text means FiltrarMercadorias gets upper-case input. If
            // BindingContext is not this view model, vm is null and this call throws. A cleared
            // bar (null) passes the empty text.
            vm.FiltrarMercadorias((e.NewTextValue ?? string.Empty).ToUpper());
        }
    }
}
