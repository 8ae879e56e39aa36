/*
 * Code-behind for a Xamarin.Forms page that passes the picked company's CNPJ to its
 * AfericaoViewModel binding context to load that company's notifications.
 */
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.ViewModel.Notificacoes;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TorsaFen.Meta.View.Notificacoes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AfericaoPage : ContentPage
    {
        public AfericaoPage()
        {
            InitializeComponent();
        }

        private void EventoSelecionarEmpresa(object sender, EventArgs e)
        {
            try
            {
                // If the sender is not a Picker, nothing is selected, or the binding context is
                // another type, a null reference is thrown and swallowed below, so no loading
                // occurs.
                Empresa empresa = (sender as Picker).SelectedItem as Empresa;

                (BindingContext as AfericaoViewModel).CarregarTodasNotificacoes(empresa.CNPJEmpresa);
            }
            catch (Exception)
            {
            }
        }
    }
}
