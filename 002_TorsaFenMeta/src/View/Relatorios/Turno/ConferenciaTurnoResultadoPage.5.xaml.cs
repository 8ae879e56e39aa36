using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Prism.Services;
using TorsaFen.Meta.Helpers;
using TorsaFen.Meta.Services;
using TorsaFen.Meta.ViewModels.Custom;
using TorsaFen.Meta.Controls;

namespace TorsaFen.Meta.View.Relatorios.Turno
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConferenciaTurnoResultadoPage : ContentPage
    {
        /// <summary>
        /// Has no bindings or handlers of its own; the XAML declares the layout and the
        /// BindingContext is set from outside.
        /// </summary>
        public ConferenciaTurnoResultadoPage()
        {
            // Required: builds the XAML-declared layout before the page is shown.
            InitializeComponent();
        }
    }
}
