#pragma warning disable
namespace TorsaFen.Meta.View.Relatorios.Turno {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    public partial class ConferenciaTurnoResultadoPage : global::Xamarin.Forms.ContentPage {
        
        private void __InitComponentRuntime() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(ConferenciaTurnoResultadoPage));
        }
        
        /// <summary>
        /// Builds the row template for one group: a left column with the group name beside a nested
        /// list of its movements, then a grey bar holding the bold group total. A new view tree is
        /// created for every row, so rows never share controls.
        /// </summary>
        private DataTemplate CreateGrupoTemplate() {
            return new DataTemplate(() => {
                var grupoLabel = new Label {
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = 10d
                };
                // The group name binds to Grupo on the same row item.
                grupoLabel.SetBinding(Label.TextProperty, "Grupo");
                
                var grupoLayout = new StackLayout {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 20d,
                    WidthRequest = 80d,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                grupoLayout.Children.Add(grupoLabel);
                
                // Row height is fixed at 20 for the inner list, so movement rows taller than that
                // are clipped.
                var movimentacaoList = new ListView {
                    Margin = new Thickness(0d),
                    SelectionMode = ListViewSelectionMode.None,
                    RowHeight = 20,
                    VerticalScrollBarVisibility = ScrollBarVisibility.Always,
                    ItemTemplate = CreateMovimentacaoTemplate()
                };
                // Binds relative to the row's BindingContext, so each group item must expose
                // ListaMovimentacao; the inner list scrolls on its own inside the outer row.
                movimentacaoList.SetBinding(ListView.ItemsSourceProperty, "ListaMovimentacao");
                
                var conteudoLayout = new StackLayout {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.Fill
                };
                conteudoLayout.Children.Add(grupoLayout);
                conteudoLayout.Children.Add(movimentacaoList);
                
                var totalTituloLabel = new Label {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    FontSize = 10d,
                    Text = "TOTAL",
                    FontAttributes = FontAttributes.Bold,
                    HeightRequest = 16d
                };
                
                // FillAndExpand with end alignment pushes the total to the right edge, and the
                // 2-unit right padding keeps it off the bar's border.
                var totalValorLabel = new Label {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.End,
                    FontSize = 10d,
                    Padding = new Thickness(0d, 0d, 2d, 0d),
                    FontAttributes = FontAttributes.Bold
                };
                // TotalGrupoProxy is shown as text as it is, so any number formatting has to
                // happen in the bound item.
                totalValorLabel.SetBinding(Label.TextProperty, "TotalGrupoProxy");
                
                var totalLayout = new StackLayout {
                    Margin = new Thickness(0d),
                    Padding = new Thickness(0d),
                    BackgroundColor = Color.LightGray,
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 18d,
                    HorizontalOptions = LayoutOptions.Fill
                };
                totalLayout.Children.Add(totalTituloLabel);
                totalLayout.Children.Add(totalValorLabel);
                
                var grupoConteudo = new StackLayout {
                    VerticalOptions = LayoutOptions.Fill
                };
                grupoConteudo.Children.Add(conteudoLayout);
                grupoConteudo.Children.Add(totalLayout);
                
                return new ViewCell {
                    View = grupoConteudo
                };
            });
        }
    }
}
