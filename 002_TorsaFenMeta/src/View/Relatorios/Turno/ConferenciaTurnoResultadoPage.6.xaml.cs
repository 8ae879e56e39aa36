using Xamarin.Forms;

namespace TorsaFen.Meta.View.Relatorios.Turno
{
	public partial class ConferenciaTurnoResultadoPage : Xamarin.Forms.ContentPage
	{
		/// <summary>
		/// Builds one row template for the payment-method list; bindings resolve against each
		/// item's BindingContext, so items must expose Finalizadora and TotalProxy.
		/// </summary>
		private ViewCell CreateFinalizadoraCell ()
		{
			var finalizadoraLabel = new Label
			{
				FontSize = 10d,
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				HorizontalTextAlignment = TextAlignment.Start,
				HeightRequest = 16d
			};
			finalizadoraLabel.SetBinding (Label.TextProperty, "Finalizadora");

			// Fixed 80-unit width keeps totals right-aligned in one column across rows while the
			// name label takes the remaining space.
			var totalLabel = new Label
			{
				FontSize = 10d,
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalTextAlignment = TextAlignment.End,
				WidthRequest = 80d,
				Padding = new Thickness (0d, 0d, 2d, 0d)
			};
			totalLabel.SetBinding (Label.TextProperty, "TotalProxy");

			var layout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				VerticalOptions = LayoutOptions.Center,
				HeightRequest = 20d,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			// Order sets layout: name first (left), total second (right).
			layout.Children.Add (finalizadoraLabel);
			layout.Children.Add (totalLabel);

			return new ViewCell { View = layout };
		}
	}
}
