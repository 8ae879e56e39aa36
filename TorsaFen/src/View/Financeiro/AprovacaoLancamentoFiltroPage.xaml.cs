/*
 * Filter page whose text input hands each new value, upper-cased, to the bound view model's
 * FiltrarParceitos.
 */
using TorsaFen.Meta.ViewModel.Financeiro;
using Rg.Plugins.Popup.Pages;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Financeiro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AprovacaoLancamentoFiltroPage : ContentPage
    {
        public AprovacaoLancamentoFiltroPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// ToUpper makes typed case irrelevant to the filter; BindingContext must be a
        /// LiberacaoCreditoFiltroViewModel before text changes.
        /// </summary>
        private void EventoTextChanged(object sender, TextChangedEventArgs e)
        {
            (BindingContext as LiberacaoCreditoFiltroViewModel).FiltrarParceitos(e.NewTextValue.ToUpper());
        }
    }
}
