/*
 * Code-behind for a XAML-defined content page that adds no behavior beyond building its markup.
 */
using FFImageLoading.Forms;
using Prism.Behaviors;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Relatorios
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RankingFrentistasFiltroPage : ContentPage
	{
		public RankingFrentistasFiltroPage()
		{
			// Without this call, the controls declared in the XAML are never created.
			InitializeComponent();
		}
	}
}
