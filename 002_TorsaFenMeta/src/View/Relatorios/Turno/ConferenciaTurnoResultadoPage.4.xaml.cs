using TorsaFen.Meta.DB;
using TorsaFen.Meta.View.FoodCost.Compra.ControleIngred;
using TorsaFen.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Relatorios.Turno;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ConferenciaTurnoResultadoPage : ContentPage
{
    private static DataTemplate CreateFinalizadoraItemTemplate()
    {
        return new DataTemplate(() =>
        {
            var finalizadoraLabel = new Label
            {
                FontSize = 10,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Start
            };
            finalizadoraLabel.SetBinding(Label.TextProperty, "Finalizadora");

            // Fixed width aligns all totals in one right-edge column; the name label takes the
            // remaining space.
            var totalLabel = new Label
            {
                FontSize = 10,
                VerticalTextAlignment = TextAlignment.Center,
                Padding = new Thickness(0, 0, 2, 0),
                HorizontalTextAlignment = TextAlignment.End,
                WidthRequest = 120
            };
            // Bindings resolve by name on each row's item at runtime; renaming the property blanks
            // the text without a compile error.
            totalLabel.SetBinding(Label.TextProperty, "TotalProxy");

            var linha = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 20,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // Child order puts the name left and the total right.
            linha.Children.Add(finalizadoraLabel);
            linha.Children.Add(totalLabel);

            return new ViewCell { View = linha };
        });
    }
}
