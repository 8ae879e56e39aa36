/*
 * Builds a two-section report page entirely in code: a logo title view, then a movements section
 * and a payment-methods section, each captioned by stacked letters. Each section is a ListView of
 * group rows, and each group row's DataTemplate holds a nested ListView of item rows. Data flows
 * from the page's BindingContext to the outer list items and then to the inner list items purely
 * by property-name bindings. The page keeps no state of its own, so every value shown depends on
 * the BindingContext the caller sets after construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Relatorios.Turno
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConferenciaTurnoResultadoPage : ContentPage
    {
        /// <summary>
        /// Has no bindings or handlers of its own; InitializeComponent builds the layout in code and
        /// the BindingContext is set from outside.
        /// </summary>
        public ConferenciaTurnoResultadoPage()
        {
            // Required: builds the layout before the page is shown.
            InitializeComponent();
        }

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
            movimentacoesList.SetBinding(ListView.ItemsSourceProperty, new Binding("Movimentacoes"));
            movimentacoesList.ItemTemplate = CreateGrupoTemplate();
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
            finalizadorasList.SetBinding(ListView.ItemsSourceProperty, new Binding("Finalizadoras"));
            finalizadorasList.ItemTemplate = CreateFinalizadoraGrupoTemplate();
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

        /// <summary>
        /// Appends to whatever the layout already holds; the 13-letter caption at height 11, with
        /// -3 overlap after the first letter, stacks to about 11 + 12×8 = 107 units.
        /// </summary>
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

        /// <summary>
        /// Builds one page-level total as a vertical pair, with the title on top and the bound
        /// value below, unlike CreateTotalGrupoLine, which puts them side by side.
        /// </summary>
        private static StackLayout CreateTotalLine(string title, string valuePath)
        {
            var line = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // Grey, centred title fixed at height 16, the same height as the TOTAL title in the
            // movements group bar.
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
            // Has no fixed height, so it sizes to its bound text, and its 80 width is wider than
            // the 70 of the title above it.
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
            // Returned unattached; the caller adds the lines in the order TOTAL SISTEMA, TOTAL
            // INFORMADO, FALTANDO, which is the order they appear.
            return line;
        }

        /// <summary>
        /// Builds the row template for one group: a left column with the group name beside a nested
        /// list of its movements, then a grey bar holding the bold group total. A new view tree is
        /// created for every row, so rows never share controls.
        /// </summary>
        private DataTemplate CreateGrupoTemplate() {
            // Uses the factory overload of DataTemplate; the lambda must return a ViewCell because
            // the outer ListView's rows are cells.
            return new DataTemplate(() => {
                var grupoLabel = new Label {
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = 10d
                };
                // The group name binds to Grupo on the same row item.
                grupoLabel.SetBinding(Label.TextProperty, "Grupo");
                
                // The 80 width request sets the name column's size, and FillAndExpand lets it take
                // more horizontal room beside the inner list.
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
                
                // Horizontal: the group-name column on the left, the movements list to its right.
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
                
                // Height-18 grey bar; a group item whose TotalGrupoProxy is empty shows only the
                // TOTAL title in it.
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
                
                // Stacks the name-and-list row above the total bar, so each group ends with its
                // own total.
                var grupoConteudo = new StackLayout {
                    VerticalOptions = LayoutOptions.Fill
                };
                grupoConteudo.Children.Add(conteudoLayout);
                grupoConteudo.Children.Add(totalLayout);
                
                // The whole group block is the cell's view; the outer list has HasUnevenRows, so
                // each group row can take its own height.
                return new ViewCell {
                    View = grupoConteudo
                };
            });
        }

        /// <summary>
        /// Row template of the movements inside a group: the same row as the payment methods.
        /// </summary>
        private DataTemplate CreateMovimentacaoTemplate()
        {
            // Passes CreateFinalizadoraCell as the factory, so each movement row is a fresh cell
            // with an 80-wide total column, narrower than the 120 of
            // CreateFinalizadoraItemTemplate.
            return new DataTemplate(CreateFinalizadoraCell);
        }

        /// <summary>
        /// Builds the row template for one payment-method group: the group name above a nested
        /// list of its payment methods, then the SISTEMA, INFORMADO and DIFERENÇA totals.
        /// </summary>
        private static DataTemplate CreateFinalizadoraGrupoTemplate()
        {
            // Touches no page state, so it is static; each call of the lambda builds a new group
            // block.
            return new DataTemplate(() =>
            {
                var grupoLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = 10d
                };
                grupoLabel.SetBinding(Label.TextProperty, "Grupo");

                // Vertical here, and conteudoLayout below is vertical too, so the group name sits
                // above its list, whereas the movements section puts it beside the list.
                var grupoLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 20d,
                    WidthRequest = 100d,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                grupoLayout.Children.Add(grupoLabel);

                // Rows are fixed at 20, and no scrollbar visibility is set, unlike the movements
                // inner list.
                var finalizadoraList = new ListView
                {
                    Margin = new Thickness(0d),
                    SelectionMode = ListViewSelectionMode.None,
                    RowHeight = 20,
                    ItemTemplate = CreateFinalizadoraItemTemplate()
                };
                // Each payment-method group item must expose ListaFinalizadora, and its elements
                // in turn need Finalizadora and TotalProxy for the item template.
                finalizadoraList.SetBinding(ListView.ItemsSourceProperty, "ListaFinalizadora");

                var conteudoLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.Fill
                };
                conteudoLayout.Children.Add(grupoLayout);
                conteudoLayout.Children.Add(finalizadoraList);

                // Holds three title/value lines per group, and each value binds on the group item
                // itself.
                var totaisLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    HorizontalOptions = LayoutOptions.Fill,
                    Margin = new Thickness(0d),
                    Padding = new Thickness(0d)
                };
                // Titles and paths pair by position; swapping two paths would show a total under
                // the wrong title without any error.
                totaisLayout.Children.Add(CreateTotalGrupoLine("SISTEMA", "TotalGrupoProxy"));
                totaisLayout.Children.Add(CreateTotalGrupoLine("INFORMADO", "TotalInformadoProxy"));
                totaisLayout.Children.Add(CreateTotalGrupoLine("DIFERENÇA", "TotalDiferencaProxy"));

                // A plain vertical stack: the name-and-list block first, then the three totals.
                var grupoConteudo = new StackLayout();
                grupoConteudo.Children.Add(conteudoLayout);
                grupoConteudo.Children.Add(totaisLayout);

                // The outer finalizadorasList has HasUnevenRows, so groups with different numbers
                // of payment methods can have different heights.
                return new ViewCell { View = grupoConteudo };
            });
        }

        /// <summary>
        /// Horizontal counterpart of CreateTotalLine: title and value side by side, with the grey
        /// background on the value instead of the title.
        /// </summary>
        private static StackLayout CreateTotalGrupoLine(string title, string valuePath)
        {
            var line = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            line.Children.Add(new Label
            {
                WidthRequest = 70d,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 10d,
                Text = title,
                FontAttributes = FontAttributes.Bold
            });
            var value = new Label
            {
                WidthRequest = 80d,
                HorizontalTextAlignment = TextAlignment.End,
                FontSize = 10d,
                FontAttributes = FontAttributes.Bold,
                Padding = new Thickness(0d, 0d, 2d, 0d),
                BackgroundColor = Color.LightGray
            };
            value.SetBinding(Label.TextProperty, new Binding(valuePath));
            line.Children.Add(value);
            return line;
        }

        /// <summary>
        /// Row template for the payment methods inside a group, shaped like CreateFinalizadoraCell
        /// but with a 120-wide total and no fixed height on the name.
        /// </summary>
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

                // Height 20 matches the RowHeight of 20 set on finalizadoraList, which uses this
                // template.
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

		/// <summary>
		/// Builds one row template for the payment-method list; bindings resolve against each
		/// item's BindingContext, so items must expose Finalizadora and TotalProxy.
		/// </summary>
		private ViewCell CreateFinalizadoraCell ()
		{
			// Height 16 inside the 20-high row leaves the name vertically centred with a little
			// room above and below.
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

			// Height 20 matches the RowHeight of 20 on the movements inner list that builds its
			// rows from this cell.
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
