/*
 * Builds a page that shows the value from ArquivosSistema.Instancia.ObterChaveAplicativo() in
 * txmMonitoramento, with all of it selected.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Monitoramento
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MonitoramentoPage : ContentPage
    {
        public MonitoramentoPage()
        {
            InitializeComponent();

            this.txmMonitoramento.Text = Arquivo.ArquivosSistema.Instancia.ObterChaveAplicativo();
            // Set after Text so that the length matches the value just assigned.
            this.txmMonitoramento.SelectionLength = this.txmMonitoramento.Text.Length;
        }
    }
}
