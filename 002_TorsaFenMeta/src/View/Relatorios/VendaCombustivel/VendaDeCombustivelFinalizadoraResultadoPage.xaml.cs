using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Microcharts.Forms;
using TorsaFen.Meta.VM.Relatorios.RelatorioVendasCombustivelFinalizadora;
using Microcharts;
using Newtonsoft.Json;
using TorsaFen.Meta.VM;
using TorsaFen.Meta.Utilidades;
using TorsaFen.Meta.View;
using TorsaFen.Meta.VM.Relatorios.RelatorioVendasCombustivelProduto;
using TorsaFen.Meta.Services.Db;

namespace TorsaFen.Meta.View.Relatorios.VendaCombustivel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VendaDeCombustivelFinalizadoraResultadoPage : ContentPage
	{
		/// <summary>
		/// No BindingContext is set here, so Grafico, Carregando and VendasCombustivel show nothing
		/// until one is assigned.
		/// </summary>
		public VendaDeCombustivelFinalizadoraResultadoPage ()
		{
			// Grafico and lstRanking stay null until this builds the XAML tree.
			InitializeComponent ();
		}
	}
}
