/*
 * Collects company, group and subgroup filters for the merchandise report and runs the query. The
 * three filter objects are created once. The Carregar*Selecionada methods overwrite their fields
 * in place and raise a notification, so bindings and the filter pages that received these objects
 * keep the same references. The company defaults to the logged-in user's company. Choosing a group
 * or subgroup, and running the search, all require IdEmpresa > 0. The search sends the ids,
 * including the subgroup id list, to the REST client and passes a non-empty result to the results
 * page.
 */
using TorsaFen.Meta.Utilitarios.Extensions;
using TorsaFen.Meta.View.Relatorios.DetalhesInformacoesMercadoria;
using TorsaFen.Meta.ViewModel.Filtro;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Relatorios.InformacoesMercadorias
{
    public class InformacoesMercadoriaFiltroViewModel : AViewModel, INotifyPropertyChanged
    {
        public Modelo.Grupo Grupo { get; set; }
        public Modelo.IEmpresa Empresa { get; set; }
        public Modelo.SubGrupo SubGrupo { get; set; }

        public System.Windows.Input.ICommand ComandoSelecionarGrupo { get; set; }
        public System.Windows.Input.ICommand ComandoSelecionarEmpresa { get; set; }
        public System.Windows.Input.ICommand ComandoSelecionarSubGrupo { get; set; }
        public System.Windows.Input.ICommand ComandoCarregarInformacoesRelatorio { get; set; }

        public InformacoesMercadoriaFiltroViewModel() : base(typeof(InformacoesMercadoriaFiltroPage))
        {
            // "NENHUM" marks that no group or subgroup is chosen.
            Grupo = new Modelo.Grupo() { Nome = "NENHUM" };
            SubGrupo = new Modelo.SubGrupo() { Nome = "NENHUM" };
            // Starts from the logged-in user's company, so a search can run without opening the
            // company picker.
            Empresa = new Modelo.Empresa(Arquivo.ArquivosSistema.Instancia.ObterUsuarioLogado().Empresa);

            ComandoLimpar = new Command(this.EventoLimparCampos);
            ComandoSelecionarGrupo = new Command(this.EventoSelecionarGrupo);
            ComandoSelecionarEmpresa = new Command(this.EventoSelecionarEmpresa);
            ComandoSelecionarSubGrupo = new Command(this.EventoSelecionarSubGrupo);
            ComandoCarregarInformacoesRelatorio = new Command(this.EventoBuscarInformacoesRelatorio);
        }

        /// <summary>
        /// Copies Id and Nome into the existing Grupo. A null argument resets it to Id 0 and
        /// "NENHUM".
        /// </summary>
        public void CarregarGrupoSelecionada(Modelo.Grupo grupo)
        {
            if (grupo != null)
            {
                Grupo.Id = grupo.Id;
                Grupo.Nome = grupo.Nome;
            }
            else
            {
                Grupo.Id = 0;
                Grupo.Nome = "NENHUM";
            }

            OnPropertyChanged("Grupo");
            
        }

        /// <summary>
        /// Has no null branch, so the argument must not be null. When clearing, it receives a new
        /// Empresa that sets only the description, so IdEmpresa takes that object's default value.
        /// </summary>
        public void CarregarEmpresaSelecionada(Modelo.Empresa empresa)
        {
            Empresa.IdEmpresa = empresa.IdEmpresa;
            Empresa.CNPJEmpresa = empresa.CNPJEmpresa;
            Empresa.DescricaoEmpresa = empresa.DescricaoEmpresa;

            OnPropertyChanged("Empresa");
        }

        /// <summary>
        /// Copies ListaSubGrupos along with Id and Nome, because the search builds its id text from
        /// that list. A null argument resets it to an empty list.
        /// </summary>
        public void CarregarSubGrupoSelecionada(Modelo.SubGrupo subGrupo)
        {
            if (subGrupo != null)
            {
                SubGrupo.Id = subGrupo.Id;
                SubGrupo.Nome = subGrupo.Nome;
                SubGrupo.ListaSubGrupos = subGrupo.ListaSubGrupos;
            }
            else
            {
                SubGrupo.Id = 0;
                SubGrupo.Nome = "NENHUM";
                SubGrupo.ListaSubGrupos = new List<Modelo.SubGrupo>();
            }

            OnPropertyChanged("SubGrupo");
        }

        /// <summary>
        /// Passes fresh placeholder objects, so the non-null branches run and each field takes the
        /// new object's default values.
        /// </summary>
        private void EventoLimparCampos()
        {            
            this.CarregarGrupoSelecionada(new Modelo.Grupo() { Nome = "NENHUM" });
            this.CarregarSubGrupoSelecionada(new Modelo.SubGrupo() { Nome = "NENHUM" });
            this.CarregarEmpresaSelecionada(new Modelo.Empresa() { DescricaoEmpresa = "NENHUM" });
        }

        /// <summary>
        /// A company must be chosen first, because the group picker is loaded with that company.
        /// </summary>
        private async void EventoSelecionarGrupo()
        {
            try
            {
                if (Empresa.IdEmpresa > 0)
                {                
                    var filtroGrupoModel = await Navegar(typeof(FiltroGrupoViewModel)) as FiltroGrupoViewModel;
                
                    filtroGrupoModel.CarregarGrupos(this.Empresa);
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Informação", "Selecione uma empresa antes de continuar.", "ENTENDI");
                }
            }
            catch (Exception ex)
            {
                await base.MostrarMensagemErroEVoltarTelaAnterior(ex);
            }
        }

        private async void EventoSelecionarEmpresa()
        {
            try
            {
                // No precondition. This view model does not use the picker's result here.
                await Navegar(typeof(FiltroEmpresaViewModel));
            }
            catch (Exception ex)
            {
                await base.MostrarMensagemErroEVoltarTelaAnterior(ex);
            }
        }

        private async void EventoSelecionarSubGrupo()
        {
            try
            {
                if (Empresa.IdEmpresa > 0)
                {
                    FiltroSubGrupoViewModel filtroSubGrupoModel = await Navegar(typeof(FiltroSubGrupoViewModel)) as FiltroSubGrupoViewModel;
                    // Passes the current Grupo so the subgroup picker can work within it. The
                    // third argument is null.
                    filtroSubGrupoModel.CarregarSubGrupos(this.Empresa, this.Grupo, null);
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Informação", "Selecione uma empresa antes de continuar.", "ENTENDI");
                }
            }
            catch (Exception ex)
            {
                await base.MostrarMensagemErroEVoltarTelaAnterior(ex);
            }
        }

        /// <summary>
        /// Runs the report query. The button is set to waiting before the call and reset after it,
        /// and also in the catch block, so a failed request does not leave it stuck.
        /// </summary>
        private async void EventoBuscarInformacoesRelatorio()
        {
            try
            {
                if (this.Empresa.IdEmpresa > 0)
                {
                    this.AlterarStatusBotaoParaAguardando(true);
                    // Sent as "0" when no subgroup list is selected. Otherwise the list's ids are
                    // joined by GerarTextoComOsIdentificadoresDivididosPorVirgula.
                    String idsSubGrupos = "0";
                    if (SubGrupo.ListaSubGrupos != null && SubGrupo.ListaSubGrupos.Count > 0)
                    {
                        idsSubGrupos = SubGrupo.ListaSubGrupos.Select(x => x.Id).GerarTextoComOsIdentificadoresDivididosPorVirgula();
                    }

                    IList<Modelo.InformacoesMercadoria> lista = await Cliente.FactoryClienteRest.Instancia.RelatoriosMercadoria.ObterInformacoesMercadoria(Empresa.IdEmpresa, this.Grupo.Id, this.SubGrupo.Id, idsSubGrupos);
                    this.AlterarStatusBotaoParaAguardando(false);

                    // A non-empty result opens the results page, and the return skips the "no
                    // data" alert.
                    if (lista != null && lista.Count > 0)
                    {
                        InformacoesMercadoriaResultadoViewModel informacoesMercadoriaResultadoViewModel = await this.Navegar(typeof(InformacoesMercadoriaResultadoViewModel)) as InformacoesMercadoriaResultadoViewModel;
                        informacoesMercadoriaResultadoViewModel.BuscarInformacoesMercadoria(lista);
                        return;
                    }
                    await Application.Current.MainPage.DisplayAlert("Informação", "Não existe dados para filtro informado.", "ENTENDI");
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Informação", "Selecione uma empresa antes de continuar.", "ENTENDI");
                }
            }
            catch (Exception ex)
            {
                this.AlterarStatusBotaoParaAguardando(false);
                await base.MostrarMensagemErroEVoltarTelaAnterior(ex);
            }
        }
    }
}
