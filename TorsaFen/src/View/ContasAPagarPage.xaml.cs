using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View
{
    /// <summary>
    /// Pagina de contas a pagar
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContasAPagarPage : ContentPage
    {
        /// <summary>
        /// View da pagina de contas a pagar
        /// </summary>
        public ContasAPagarPage()
        {
            // Loads the XAML layout; bindings to ContasPagar and ComandoRemover resolve only once
            // a BindingContext supplying them is set.
            InitializeComponent();
        }
    }
}
