/*
 * Code-behind for a Xamarin.Forms page whose layout is defined in compiled XAML.
 */
using TorsaFen.Meta.ViewModel.Relatorios;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Relatorios
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EstoqueCombustivelPrecisaoEncerramentoFiltroPage : ContentPage
	{
		public EstoqueCombustivelPrecisaoEncerramentoFiltroPage ()
		{
			// Builds the controls declared in the XAML; without it the page stays empty.
			InitializeComponent ();
		}
	}
}
