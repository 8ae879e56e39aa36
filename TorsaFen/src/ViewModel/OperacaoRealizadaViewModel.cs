/*
 * Backs the confirmation page shown after an operation: it displays a description and, on OK,
 * navigates to the given view model type.
 */
using TorsaFen.Meta.View;
using System;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel
{
    public class OperacaoRealizadaViewModel : AViewModel
    {
        public String Descricao { get; set; }
        private Type ViewModelDestino { get; set; }

        public Command ComandoOk { get; set; }

        public OperacaoRealizadaViewModel(String descricao, Type viewModelDestino) : 
            base(typeof(OperacaoRealizadaPage))
        {
            this.Descricao = descricao;
            this.ViewModelDestino = viewModelDestino;
            this.ComandoOk = new Command(this.ExecuteOk);
        } 

        private async void ExecuteOk()
        {
            // Pushes a new instance with the header title; this confirmation page stays on the
            // stack below it.
            await this.Navegar(this.ViewModelDestino);
        }
    }
}
