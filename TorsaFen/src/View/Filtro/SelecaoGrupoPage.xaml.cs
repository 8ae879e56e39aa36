/*
 * Xamarin.Forms content page built from its XAML, compiled at build time.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Filtro
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SelecaoGrupoPage : ContentPage
	{
		public SelecaoGrupoPage ()
		{
			// Loads the XAML-defined controls; named elements stay null until this runs.
			InitializeComponent ();
		}
	}
}
