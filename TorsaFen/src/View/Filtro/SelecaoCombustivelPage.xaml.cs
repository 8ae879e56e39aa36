/*
 * Code-behind for a Xamarin.Forms content page whose layout is compiled from XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Filtro
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SelecaoCombustivelPage : ContentPage
	{
		public SelecaoCombustivelPage()
		{
			// Builds the XAML-declared layout; named controls stay null until this runs.
			InitializeComponent();
		}
	}
}
