/*
 * Code-behind for a fuel price page where tapping the new-price panel focuses the price entry, and
 * commas typed there become dots.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using TorsaFen.Meta.Controls;

namespace TorsaFen.Meta.View.Posto
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AlterarPrecosCombustiveisPage : ContentPage
	{
		public AlterarPrecosCombustiveisPage()
        {
			InitializeComponent();
			// Tapping anywhere on the panel opens input, not just the entry itself.
			pnlNovoPreco.GestureRecognizers.Add(new TapGestureRecognizer()
            {
				Command = new Command(EventoSelecionarPrecoCombustivel)
            });
		}

        private void EventoSelecionarPrecoCombustivel()
        {
			txmPreco.Focus();
        }

        private void txmPreco_TextChanged(object sender, TextChangedEventArgs e)
        {
			// Assigning Text raises TextChanged again, but that pass finds no comma, so the text
			// settles.
			txmPreco.Text = e.NewTextValue.Replace(",", ".");
        }
    }
}
