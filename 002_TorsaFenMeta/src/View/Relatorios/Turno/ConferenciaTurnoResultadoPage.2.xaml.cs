using TorsaFen.Meta.Model;
using Newtonsoft.Json;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Relatorios.Turno
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConferenciaTurnoResultadoPage : ContentPage
    {
        /// <summary>
        /// Builds the page in code; every value comes from bindings against BindingContext
        /// (Movimentacoes, Finalizadoras and the *Proxy totals), so renaming those properties
        /// silently leaves labels empty.
        /// </summary>
        private void InitializeComponent()
        {
            BackgroundColor = Color.White;

            var titleView = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 10d,
                Margin = new Thickness(0d, 0d, 70d, 0d)
            };
            titleView.Children.Add(new Image
            {
                Source = "tallevex_logo.png",
                WidthRequest = 150d,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            });
            NavigationPage.SetTitleView(this, titleView);

            var mainLayout = new StackLayout
            {
                Margin = new Thickness(10d),
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            mainLayout.Children.Add(new Label
            {
                Text = "CONFERÊNCIA DE TURNO",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold
            });

            // Movimentações
            var movimentacoesLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 250d
            };

            var movimentacoesCaption = new StackLayout
            {
                Margin = new Thickness(5d, 0d, 0d, 0d),
                Padding = new Thickness(0d),
                VerticalOptions = LayoutOptions.StartAndExpand,
                WidthRequest = 10d
            };
            AddVerticalText(movimentacoesCaption, "MOVIMENTAÇÕES");
            movimentacoesLayout.Children.Add(movimentacoesCaption);

            var movimentacoesContent = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            movimentacoesContent.Children.Add(new Label
            {
                Text = "GAVETA",
                FontSize = 10d,
                BackgroundColor = Color.LightGray,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold
            });

            var movimentacoesList = new ListView
            {
                SelectionMode = ListViewSelectionMode.None,
                VerticalOptions = LayoutOptions.Fill,
                VerticalScrollBarVisibility = ScrollBarVisibility.Always,
                HasUnevenRows = true
            };
            movimentacoesList.SetBinding(ItemsView<Cell>.ItemsSourceProperty, new Binding("Movimentacoes"));
            var movimentacaoTemplate = new MovimentacaoItemTemplate
            {
                parentValues = new object[] { null, movimentacoesList, movimentacoesContent, movimentacoesLayout, mainLayout, this },
                root = this
            };
            var movimentacaoDataTemplate = new DataTemplate(movimentacaoTemplate.LoadDataTemplate);
            movimentacaoTemplate.parentValues[0] = movimentacaoDataTemplate;
            movimentacoesList.ItemTemplate = movimentacaoDataTemplate;
            movimentacoesContent.Children.Add(movimentacoesList);

            var totalGeralLayout = new StackLayout
            {
                Margin = new Thickness(0d),
                Padding = new Thickness(0d),
                BackgroundColor = Color.LightGray,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HeightRequest = 20d,
                HorizontalOptions = LayoutOptions.Fill
            };
            totalGeralLayout.Children.Add(new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = 10d,
                Text = "TOTAL GERAL",
                FontAttributes = FontAttributes.Bold
            });
            var totalGeralValue = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.End,
                FontSize = 10d,
                Padding = new Thickness(0d, 0d, 2d, 0d),
                FontAttributes = FontAttributes.Bold
            };
            totalGeralValue.SetBinding(Label.TextProperty, new Binding("TotalGeralMovimentacaoProxy"));
            totalGeralLayout.Children.Add(totalGeralValue);
            movimentacoesContent.Children.Add(totalGeralLayout);

            movimentacoesLayout.Children.Add(movimentacoesContent);
            mainLayout.Children.Add(movimentacoesLayout);

            mainLayout.Children.Add(new BoxView
            {
                HeightRequest = 1d,
                BackgroundColor = Color.Gray,
                HorizontalOptions = LayoutOptions.FillAndExpand
            });

            // Finalizadoras
            var finalizadorasLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var finalizadorasCaption = new StackLayout
            {
                Margin = new Thickness(5d, 0d, 0d, 0d),
                Padding = new Thickness(0d),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 10d
            };
            AddVerticalText(finalizadorasCaption, "FINALIZADORAS");
            finalizadorasLayout.Children.Add(finalizadorasCaption);

            var finalizadorasContent = new StackLayout
            {
                VerticalOptions = LayoutOptions.Start
            };

            var finalizadorasHeader = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 20d,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.LightGray
            };
            finalizadorasHeader.Children.Add(new Label
            {
                FontSize = 10d,
                VerticalTextAlignment = TextAlignment.Center,
                Text = "GRUPO",
                HorizontalTextAlignment = TextAlignment.Start,
                HeightRequest = 16d,
                WidthRequest = 100d
            });
            finalizadorasHeader.Children.Add(new Label
            {
                FontSize = 10d,
                VerticalTextAlignment = TextAlignment.Center,
                Text = "FINALIZADORA",
                HorizontalTextAlignment = TextAlignment.Start,
                FontAttributes = FontAttributes.Bold
            });
            finalizadorasHeader.Children.Add(new Label
            {
                FontSize = 10d,
                VerticalTextAlignment = TextAlignment.Center,
                Text = "TOTAL",
                HorizontalTextAlignment = TextAlignment.End,
                WidthRequest = 80d,
                Padding = new Thickness(0d, 0d, 2d, 0d)
            });
            finalizadorasContent.Children.Add(finalizadorasHeader);

            var finalizadorasList = new ListView
            {
                SelectionMode = ListViewSelectionMode.None,
                HasUnevenRows = true,
                VerticalOptions = LayoutOptions.StartAndExpand,
                BackgroundColor = Color.White
            };
            finalizadorasList.SetBinding(ItemsView<Cell>.ItemsSourceProperty, new Binding("Finalizadoras"));
            var finalizadoraTemplate = new FinalizadoraItemTemplate
            {
                parentValues = new object[] { null, finalizadorasList, finalizadorasContent, finalizadorasLayout, mainLayout, this },
                root = this
            };
            var finalizadoraDataTemplate = new DataTemplate(finalizadoraTemplate.LoadDataTemplate);
            finalizadoraTemplate.parentValues[0] = finalizadoraDataTemplate;
            finalizadorasList.ItemTemplate = finalizadoraDataTemplate;
            finalizadorasContent.Children.Add(finalizadorasList);

            var totaisLayout = new StackLayout
            {
                Margin = new Thickness(0d),
                Padding = new Thickness(0d),
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.Fill
            };
            totaisLayout.Children.Add(CreateTotalLine("TOTAL SISTEMA", "TotalGeralFinalizadoraProxy"));
            totaisLayout.Children.Add(CreateTotalLine("TOTAL INFORMADO", "TotalGeralTotalInformadoProxy"));
            totaisLayout.Children.Add(CreateTotalLine("FALTANDO", "TotalGeralDiferencaProxy"));
            finalizadorasContent.Children.Add(totaisLayout);

            finalizadorasLayout.Children.Add(finalizadorasContent);
            mainLayout.Children.Add(finalizadorasLayout);

            Content = mainLayout;
        }

        private static void AddVerticalText(StackLayout layout, string text)
        {
            // One label per character stacks the caption vertically; "MOVIMENTAÇÕES" gives 13
            // labels of height 11.
            for (int i = 0; i < text.Length; i++)
            {
                // Every label after the first gets a -3 top margin so the letters overlap slightly
                // and read as a word; an empty text adds nothing.
                layout.Children.Add(new Label
                {
                    Text = text[i].ToString(),
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontAttributes = FontAttributes.Bold,
                    HeightRequest = 11d,
                    Margin = i == 0 ? new Thickness(0d, 0d, 0d, 0d) : new Thickness(0d, -3d, 0d, 0d),
                    Padding = new Thickness(0d),
                    FontSize = 10d
                });
            }
        }

        private static StackLayout CreateTotalLine(string title, string valuePath)
        {
            var line = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            line.Children.Add(new Label
            {
                WidthRequest = 70d,
                BackgroundColor = Color.LightGray,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 10d,
                Text = title,
                FontAttributes = FontAttributes.Bold,
                HeightRequest = 16d
            });
            var value = new Label
            {
                WidthRequest = 80d,
                HorizontalTextAlignment = TextAlignment.End,
                FontSize = 10d,
                FontAttributes = FontAttributes.Bold,
                Padding = new Thickness(0d, 0d, 2d, 0d)
            };
            // valuePath is a binding path, not display text.
            value.SetBinding(Label.TextProperty, new Binding(valuePath));
            line.Children.Add(value);
            return line;
        }
    }
}
