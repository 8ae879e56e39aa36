// Stand-in for the phone's display: what the renderers would draw, as plain text, and what a finger can touch.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace TorsaFen.Dispositivo
{
    internal sealed class VisaoTela
    {
        private readonly StringBuilder texto = new StringBuilder();

        public string Texto => texto.ToString().TrimEnd();

        /// <summary>What can be tapped in the top layer (the top popup, else the page): text and tap.</summary>
        public List<KeyValuePair<string, Action>> Toques { get; } = new List<KeyValuePair<string, Action>>();

        /// <summary>The text fields of the top layer, in screen order: label and field.</summary>
        public List<KeyValuePair<string, InputView>> Entradas { get; } = new List<KeyValuePair<string, InputView>>();

        /// <summary>The date pickers of the top layer, in screen order.</summary>
        public List<DatePicker> Datas { get; } = new List<DatePicker>();

        public static VisaoTela Montar(Page topo, int inicioAlertas)
        {
            var visao = new VisaoTela();
            if (topo == null)
            {
                visao.Linha("== (tela vazia)");
                return visao;
            }

            // Under a popup the page is only named: touches go to the top popup.
            var popups = PopupNavigation.Instance.PopupStack;
            visao.Linha($"== Página: {topo.Title} ({topo.GetType().Name}){(popups.Count > 0 ? " (coberta)" : "")}");
            if (popups.Count == 0)
            {
                for (Element e = topo; e is Page pagina; e = e.Parent)
                    foreach (var item in pagina.ToolbarItems)
                        visao.Tocavel("  [Barra] ", item.Text ?? Arquivo(item.IconImageSource), ((IMenuItemController)item).Activate);
                if (NavigationPage.GetTitleView(topo) is View barra)
                    visao.Percorrer(barra, "  [Barra] ");
                visao.Percorrer(topo, "  ");
            }

            foreach (var popup in popups)
            {
                visao.Toques.Clear();
                visao.Entradas.Clear();
                visao.Datas.Clear();
                visao.Linha($"== Popup: {popup.Title} ({popup.GetType().Name})");
                visao.Percorrer(popup, "  ");
            }

            foreach (var alerta in Aparelho.AlertasDesde(inicioAlertas))
                visao.Linha(alerta.ToString());
            return visao;
        }

        /// <summary>The texts of these elements and of what is inside them, joined (a tappable area).</summary>
        private static string Textos(IEnumerable<Element> elementos)
        {
            var visao = new VisaoTela();
            foreach (var elemento in elementos)
                visao.Percorrer(elemento, "");
            return visao.Junto();
        }

        private string Junto() => string.Join(" | ", Texto.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0));

        private void Linha(string linha) => texto.Append(linha).Append('\n');

        private void Tocavel(string prefixo, string rotulo, Action tocar)
        {
            Linha(prefixo + rotulo);
            Toques.Add(new KeyValuePair<string, Action>(rotulo ?? "", tocar));
        }

        private void Percorrer(Element elemento, string recuo)
        {
            if (elemento is VisualElement visual && !visual.IsVisible)
                return;

            if (elemento is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer toque)
            {
                Tocavel(recuo + "[Toque] ", Rotulo(view), () => toque.SendTapped(view));
                return;
            }

            switch (elemento)
            {
                case Label label:
                    var conteudo = label.Text ?? label.FormattedText?.ToString();
                    if (!string.IsNullOrEmpty(conteudo))
                        Linha(recuo + conteudo);
                    return;
                case Button botao:
                    Tocavel(recuo + "[Botão] ", (string.IsNullOrEmpty(botao.Text) ? Arquivo(botao.ImageSource) : botao.Text) + (botao.IsEnabled ? "" : " (desativado)"), () => { if (botao.IsEnabled) botao.SendClicked(); });
                    return;
                case ImageButton botaoImagem:
                    Tocavel(recuo + "[Botão] ", Arquivo(botaoImagem.Source), () => { if (botaoImagem.IsEnabled) botaoImagem.SendClicked(); });
                    return;
                case Entry campo:
                    Campo(recuo, campo.Placeholder, campo.IsPassword ? new string('*', campo.Text?.Length ?? 0) : campo.Text, campo);
                    return;
                case Editor editor:
                    Campo(recuo, editor.Placeholder, editor.Text, editor);
                    return;
                case SearchBar busca:
                    Campo(recuo, busca.Placeholder, busca.Text, busca);
                    return;
                case Picker seletor:
                    Linha($"{recuo}[Seletor] {seletor.Title}: {(seletor.SelectedIndex >= 0 && seletor.SelectedIndex < seletor.Items.Count ? seletor.Items[seletor.SelectedIndex] : "")}");
                    return;
                case DatePicker data:
                    Datas.Add(data);
                    Linha($"{recuo}[Data {Datas.Count}] {data.Date.ToString(data.Format)}");
                    return;
                case Switch chave:
                    Linha($"{recuo}[Chave] {(chave.IsToggled ? "ligada" : "desligada")}");
                    return;
                case ActivityIndicator indicador:
                    if (indicador.IsRunning)
                        Linha(recuo + "(carregando)");
                    return;
                case ListView lista:
                    Lista(lista, recuo);
                    return;
                case TableView tabela:
                    foreach (var secao in tabela.Root)
                        foreach (var celula in secao)
                            Linha(recuo + "- ", celula, () => typeof(Cell).GetMethod("OnTapped", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(celula, null));
                    return;
            }

            foreach (var filho in ((IElementController)elemento).LogicalChildren)
                Percorrer(filho, recuo);
        }

        private void Campo(string recuo, string placeholder, string valor, InputView campo)
        {
            Entradas.Add(new KeyValuePair<string, InputView>(placeholder ?? "", campo));
            Linha($"{recuo}[Campo {Entradas.Count}] {placeholder}: {valor}");
        }

        /// <summary>Each row rendered through the list's own cells; a tap is the row tap Forms gets from a renderer.</summary>
        private void Lista(ListView lista, string recuo)
        {
            Linha(recuo + "[Lista]");
            var itens = ((ITemplatedItemsView<Cell>)lista).TemplatedItems;
            if (!lista.IsGroupingEnabled)
            {
                for (int i = 0; i < itens.Count; i++)
                {
                    var celula = itens[i];
                    var indice = i;
                    Linha(recuo + "  - ", celula, () => lista.NotifyRowTapped(indice, celula));
                }

                return;
            }

            for (int g = 0; g < itens.Count; g++)
            {
                var grupo = itens.GetGroup(g);
                Linha(recuo + "  " + (grupo.HeaderContent != null ? TextoCelula(grupo.HeaderContent) : grupo.BindingContext?.ToString()));
                for (int i = 0; i < grupo.Count; i++)
                {
                    var celula = grupo[i];
                    int indiceGrupo = g, indice = i;
                    Linha(recuo + "    - ", celula, () => lista.NotifyRowTapped(indiceGrupo, indice, celula));
                }
            }
        }

        /// <summary>A row: tapping its text taps the row; what can be tapped inside it comes after.</summary>
        private void Linha(string prefixo, Cell celula, Action tocar)
        {
            var interno = new VisaoTela();
            Tocavel(prefixo, TextoCelula(celula, interno), tocar);
            Toques.AddRange(interno.Toques);
        }

        private static string TextoCelula(Cell celula, VisaoTela interno = null)
        {
            switch (celula)
            {
                case TextCell textCell:
                    return string.Join(" | ", new[] { textCell.Text, textCell.Detail }.Where(t => !string.IsNullOrEmpty(t)));
                case EntryCell entryCell:
                    return entryCell.Label + ": " + entryCell.Text;
                case SwitchCell switchCell:
                    return switchCell.Text + ": " + (switchCell.On ? "ligada" : "desligada");
                case ViewCell viewCell when viewCell.View != null:
                    interno = interno ?? new VisaoTela();
                    interno.Percorrer(viewCell.View, "");
                    return interno.Junto();
                default:
                    return celula.BindingContext?.ToString() ?? "";
            }
        }

        private static string Arquivo(ImageSource imagem) => (imagem as FileImageSource)?.File ?? imagem?.GetType().Name ?? "";

        // A tappable view is named by its texts, else by its image, else by its type.
        private static string Rotulo(View view)
        {
            var rotulo = view is Label label ? label.Text : Textos(((IElementController)view).LogicalChildren);
            if (string.IsNullOrEmpty(rotulo))
                rotulo = Arquivo(view.GetType().GetProperty("Source")?.GetValue(view) as ImageSource);
            return string.IsNullOrEmpty(rotulo) ? view.GetType().Name : rotulo;
        }
    }
}
