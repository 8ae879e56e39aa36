/*
 * A Xamarin.Forms content page whose XAML layout is compiled at build time; its constructor only
 * loads that markup.
 */
#pragma warning disable RCS1110 // Declare type inside namespace.

using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Financeiro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AprovacaoLancamentoResultadoPage : Xamarin.Forms.ContentPage
    {

        public AprovacaoLancamentoResultadoPage()
        {
            // Builds the controls declared in XAML; named elements stay null until this call runs.
            InitializeComponent();
        }
    }
}
