/*
 * Shows the stored accounts-payable notifications for the logged-in user's company and lets the
 * user delete one or all of them. The constructor starts loading without waiting, so items can
 * reach ContasPagar after the page is already on screen. Each delete asks for confirmation and
 * removes from the repository before the collection. Exceptions are shown on the error page.
 */
using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.Modelo;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Microcharts;
using System.Collections.Generic;
using System;
using TorsaFen.Meta.Util;
using Microcharts.Forms;
using SkiaSharp;
using Newtonsoft.Json;
using TorsaFen.Meta.Cliente;
using TorsaFen.Meta.View.Notificacoes;
using TorsaFen.Meta.ViewModel.Notificacoes;

namespace TorsaFen.Meta.ViewModel
{
    public class ContasAPagarViewModel : AViewModel
    {
        /// <summary>
        /// Each read builds a new Command around Remover; no instance is stored.
        /// </summary>
        public Command<ContasPagarDetalhe> ComandoRemover
        {
            get
            {
                return new Command<ContasPagarDetalhe>((item) =>
                {
                    this.Remover(item);
                });
            }
        }

        public ContasAPagarViewModel() : base(typeof(TorsaFen.Meta.View.ContasAPagarPage))
        {
            ContasPagar = new ObservableCollection<ContasPagarDetalhe>();
            // Setting ComandoLimpar also makes Navegar keep the header's clear button image for
            // this page.
            ComandoLimpar = new Command(Limpar);
            // This is async void, so the constructor returns before the data is loaded; errors are
            // handled inside the method.
            this.PegarNotificacoes();
        }

        public ObservableCollection<ContasPagarDetalhe> ContasPagar { get; set; }

         public async void PegarNotificacoes()
         {
            try
            {
                var usuario = ArquivosSistema.Instancia.ObterUsuarioLogado(false);
                // Only the notifications of the user's company CNPJ are loaded.
                var contasPagar = await ArquivosSistema.Instancia.Banco.RepositorioContasPagar.TodosImp(usuario.Empresa.CNPJEmpresa);
                foreach (var item in contasPagar)
                {
                    this.ContasPagar.Add(item);
                }
                // Each Add already notifies bindings through the ObservableCollection; this also
                // raises a change for the property itself.
                OnPropertyChanged("ContasPagar");
            }
            catch (System.Exception ex)
            {
                await this.MostrarMensagemErroEVoltarTelaAnterior(ex);
            }         
         }     

        private async void Limpar()
        {
            try
            {
                // With an empty list nothing is asked and nothing is removed.
                if (this.ContasPagar != null && this.ContasPagar.Count > 0)
                {
                    bool result = await Application.Current.MainPage.DisplayAlert("Limpar Notificações", "deseja remover todos os itens?", "Ok", "Cancelar");
                    if (result)
                    {
                        var usuario = ArquivosSistema.Instancia.ObterUsuarioLogado(false);
                        await ArquivosSistema.Instancia.Banco.RepositorioContasPagar.RemoverTodos(usuario.Empresa.CNPJEmpresa);
                        // Cleared only after the repository call succeeds; on an exception the
                        // shown list stays as it was.
                        this.ContasPagar.Clear();
                    }
                }
            }
            catch (System.Exception ex)
            {
                await this.MostrarMensagemErroEVoltarTelaAnterior(ex);
            }
        }

        private async void Remover(ContasPagarDetalhe contaPagar)
        {
            try
            {
                bool result = await Application.Current.MainPage.DisplayAlert("Apagar Notificação", "deseja apagar a notificação?", "Ok", "Cancelar");
                if (result)
                {
                    // A null IdNotificacao becomes 0 through GetValueOrDefault.
                    await ArquivosSistema.Instancia.Banco.RepositorioContasPagar.RemoverDetalhe(contaPagar.IdNotificacao.GetValueOrDefault());
                    this.ContasPagar.Remove(contaPagar);
                }
            }
            catch (System.Exception ex)
            {
                await this.MostrarMensagemErroEVoltarTelaAnterior(ex);
            }
        }
    }    
}
