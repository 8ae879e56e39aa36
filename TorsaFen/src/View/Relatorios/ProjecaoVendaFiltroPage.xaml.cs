/*
 * Xamarin.Forms page whose code-behind only loads its compiled XAML markup.
 */
namespace TorsaFen.Meta.View.Relatorios
{
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ProjecaoVendaFiltroPage : ContentPage
	{
		public ProjecaoVendaFiltroPage()
		{
			// Builds the XAML controls; named elements stay null before this runs.
			InitializeComponent();
		}
	}
}
