/*
 * A Xamarin.Forms page whose layout is declared in its compiled XAML; the code-behind only builds
 * that layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microcharts.Forms;
using Microcharts;
using Newtonsoft.Json;
using TorsaFen.Meta.View;

namespace TorsaFen.Meta.View.Relatorios.VendaCombustivel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VendaDeCombustivelFinalizadoraResultadoPage : ContentPage
	{
		public VendaDeCombustivelFinalizadoraResultadoPage ()
		{
			// Creates the XAML-declared controls, so named elements are only usable after this
			// call.
			InitializeComponent ();
		}
	}
}
