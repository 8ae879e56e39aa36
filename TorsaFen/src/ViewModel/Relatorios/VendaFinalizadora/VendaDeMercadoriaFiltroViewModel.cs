/*
 * Holds the filters for a merchandise sales report and runs the search. The constructor seeds
 * group, subgroup and cost type with default values, the company with the logged-in user's
 * company, and both dates with the current moment. Selection commands open picker view models. The
 * public Carregar methods take a chosen item and copy its values into the objects this class
 * already holds, then raise the change. Group, subgroup and search all require a company whose
 * IdEmpresa is above zero. The search joins the subgroup ids, calls the REST report client, groups
 * the rows into fuel lines and subgroup totals, and opens the result view model when rows come
 * back.
 */
using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.Cliente;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Modelo.Enumeradores;
using TorsaFen.Meta.Modelo.Relatorios.Venda;
using TorsaFen.Meta.View.Relatorios.VendaMercadoria;
using TorsaFen.Meta.ViewModel.Filtro;
using TorsaFen.Meta.ViewModel.Relatorios.VendaMercadoria;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Relatorios.VendaFinalizadora
{
    public class VendaDeMercadoriaFiltroViewModel : AViewModel
    {
        private DateTime dataFinal;
        private DateTime dataInicial;

        /// <summary>
        /// The Carregar methods change these objects in place instead of replacing them, so each of
        /// those methods raises OnPropertyChanged by name afterwards.
        /// </summary>
        public Grupo Grupo { get; set; }
        public IEmpresa Empresa { get; set; }
        public SubGrupo SubGrupo { get; set; }
        /// <summary>
        /// Its IdTipoCusto is sent as the cost type argument of the report request, so the default
        /// id 0 goes to the server until another type is chosen.
        /// </summary>
        public TipoCusto TipoCustoMercadoria { get; set; }
        public ICommand ComandoSelecionarGrupo { get; set; }
        public ICommand ComandoSelecionarEmpresa { get; set; }
        public ICommand ComandoSelecionarSubGrupo { get; set; }
        public Command ComandoSelecionarTipoCusto { get; set; }
        public Command ComandoBuscarVendaMercadoria { get; set; }

        /// <summary>
        /// These setters raise no change notification. Only CarregarCamposData announces new dates.
        /// </summary>
        public DateTime DataFinal { get => dataFinal; set => dataFinal = value; }
        public DateTime DataInicial { get => dataInicial; set => dataInicial = value; }

        public VendaDeMercadoriaFiltroViewModel() : base(typeof(VendaDeMercadoriaFiltroPage))
        {
            this.Grupo = new Grupo { Nome = "NENHUM" };
            this.SubGrupo = new SubGrupo { Nome = "NENHUM" };
            // The company guards in the group, subgroup and search handlers test this object's
            // IdEmpresa. They depend on the company id the logged-in user carries from the start.
            this.Empresa = new Empresa(ArquivosSistema.Instancia.ObterUsuarioLogado().Empresa);
            this.TipoCustoMercadoria = new TipoCusto { DescricaoTipoCusto = "ÚLTIMO CUSTO", IdTipoCusto = 0 };
            // ComandoLimpar is not declared here, so it is inherited.
            this.ComandoLimpar = new Command(LimparCampos);
            this.ComandoSelecionarGrupo = new Command(EventoSelecionarGrupo);
            this.ComandoSelecionarEmpresa = new Command(EventoSelecionarEmpresa);
            this.ComandoSelecionarSubGrupo = new Command(EventoSelecionarSubGrupo);
            this.ComandoSelecionarTipoCusto = new Command(EventoSelecionarTipoCusto);
            this.ComandoBuscarVendaMercadoria = new Command(EventoBuscarVendaMercadoria);

            this.CarregarCamposData();
        }

        #region Métodos Públicos

        /// <summary>
        /// A non-null group has its id and name copied and is marked selected. A null group resets
        /// to id 0, "NENHUM" and unselected. Either way the subgroup is reset afterwards, which
        /// empties ListaSubGrupos. A new group therefore sends the search back to the "select
        /// subgroups" message until subgroups are chosen again.
        /// </summary>
        public void CarregarGrupoSelecionada(Grupo grupo)
        {
            if (grupo != null)
            {
                this.Grupo.Id = grupo.Id;
                this.Grupo.Nome = grupo.Nome;
                this.Grupo.Selecionado = true;
            }
            else
            {
                this.Grupo.Id = 0;
                this.Grupo.Nome = "NENHUM";
                this.Grupo.Selecionado = false;
            }
            this.OnPropertyChanged(nameof(Grupo));
            this.CarregarSubGrupoSelecionada(null);
        }

        /// <summary>
        /// The argument must not be null, because its fields are read with no check. Only id, CNPJ
        /// and description are copied onto the existing company.
        /// </summary>
        public void CarregarEmpresaSelecionada(Empresa empresa)
        {
            this.Empresa.IdEmpresa = empresa.IdEmpresa;
            this.Empresa.CNPJEmpresa = empresa.CNPJEmpresa;
            this.Empresa.DescricaoEmpresa = empresa.DescricaoEmpresa;
            this.OnPropertyChanged(nameof(Empresa));
        }

        /// <summary>
        /// A non-null subgroup copies id, name and ListaSubGrupos, and leaves Selecionado as it
        /// was. Null resets to id 0, "NENHUM", unselected and an empty list. ListaSubGrupos is the
        /// list the search joins into the id string.
        /// </summary>
        public void CarregarSubGrupoSelecionada(SubGrupo subGrupo)
        {
            if (subGrupo != null)
            {
                this.SubGrupo.Id = subGrupo.Id;
                this.SubGrupo.Nome = subGrupo.Nome;
                this.SubGrupo.ListaSubGrupos = subGrupo.ListaSubGrupos;
            }
            else
            {
                this.SubGrupo.Id = 0;
                this.SubGrupo.Nome = "NENHUM";
                this.SubGrupo.Selecionado = false;
                this.SubGrupo.ListaSubGrupos = new List<SubGrupo>();
            }

            this.OnPropertyChanged(nameof(SubGrupo));
        }

        /// <summary>
        /// The argument must not be null. Only id and description are copied.
        /// </summary>
        public void CarregarTipoCustoSelecionado(TipoCusto tipoCusto)
        {
            this.TipoCustoMercadoria.IdTipoCusto = tipoCusto.IdTipoCusto;
            this.TipoCustoMercadoria.DescricaoTipoCusto = tipoCusto.DescricaoTipoCusto;
            this.OnPropertyChanged(nameof(TipoCustoMercadoria));
        }

        #endregion

        #region Métodos Privados

        private void LimparCampos()
        {
            this.CarregarCamposData();
            // Null resets the group to "NENHUM" and unselected. Resetting the group clears the
            // subgroup too.
            this.CarregarGrupoSelecionada(null);
            this.CarregarSubGrupoSelecionada(new SubGrupo { Nome = "NENHUM" });
            // The company is replaced field by field with a new Empresa that sets only its
            // description.
            this.CarregarEmpresaSelecionada(new Empresa { DescricaoEmpresa = "NENHUM" });
        }

        /// <summary>
        /// Both dates start on the current moment, time of day included. The fields are set
        /// directly and the change is then raised for both dates.
        /// </summary>
        private void CarregarCamposData()
        {
            this.dataFinal = DateTime.Now;
            this.dataInicial = DateTime.Now;
            OnPropertyChanged(nameof(DataInicial));
            OnPropertyChanged(nameof(DataFinal));
        }

        /// <summary>
        /// The handler is async void because a Command runs it. Every exception is caught inside,
        /// since no caller can await it. Navegar yields the opened view model, which is cast with
        /// as and then given the current company to load groups for.
        /// </summary>
        private async void EventoSelecionarGrupo()
        {
            try
            {
                if (this.Empresa.IdEmpresa > 0)
                {
                    var filtroGrupoViewModel = await this.Navegar(typeof(FiltroGrupoViewModel)) as FiltroGrupoViewModel;
                    filtroGrupoViewModel.CarregarGrupos(this.Empresa);
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Informação", "Selecione uma empresa antes de continuar.", "ENTENDI");
                }
            }
            catch (Exception ex)
            {
                await MostrarMensagemErroEVoltarTelaAnterior(ex);
            }
        }

        /// <summary>
        /// This only opens the company picker. The chosen company comes back through
        /// CarregarEmpresaSelecionada.
        /// </summary>
        private async void EventoSelecionarEmpresa()
        {
            try
            {
                await Navegar(typeof(FiltroEmpresaViewModel));
            }
            catch (Exception ex)
            {
                await MostrarMensagemErroEVoltarTelaAnterior(ex);
            }
        }

        private async void EventoSelecionarSubGrupo()
        {
            try
            {
                if (this.Empresa.IdEmpresa > 0)
                {
                    // The picker receives the company, the group and the current subgroup, so it
                    // can list that group's subgroups alongside what is already chosen.
                    var filtroSubGrupoViewModel = await this.Navegar(typeof(FiltroSubGrupoViewModel)) as FiltroSubGrupoViewModel;
                    filtroSubGrupoViewModel.CarregarSubGrupos(this.Empresa, this.Grupo, this.SubGrupo);
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Informação", "Selecione uma empresa antes de continuar.", "ENTENDI");
                }
            }
            catch (Exception ex)
            {
                await MostrarMensagemErroEVoltarTelaAnterior(ex);
            }
        }

        private async void EventoSelecionarTipoCusto()
        {
            try
            {
                await Navegar(typeof(FiltroTipoCustoViewModel));
            }
            catch (Exception ex)
            {
                await MostrarMensagemErroEVoltarTelaAnterior(ex);
            }
        }

        private async void EventoBuscarVendaMercadoria()
        {
            try
            {
                // Subgroup ids are joined with commas. For example, ids 3 and 7 give "3,7". A null
                // subgroup or list gives an empty string, and so does an empty list, which leads
                // to the "select subgroups" message.
                string idsSubGrupos = this.SubGrupo != null && this.SubGrupo.ListaSubGrupos != null ? string.Join(",", this.SubGrupo.ListaSubGrupos.Select(x => x.Id)) : string.Empty;

                if (this.Empresa.IdEmpresa > 0)
                {
                    if (!string.IsNullOrWhiteSpace(idsSubGrupos))
                    {
                        // The button is put in waiting state around the request. The finally block
                        // switches it off again, so an exception cannot leave it waiting.
                        this.AlterarStatusBotaoParaAguardando(true);
                        var listaVendaMercadoria = await ObterVendaMercadoria(idsSubGrupos);
                        this.AlterarStatusBotaoParaAguardando(false);

                        // A null result and an empty result are treated alike, with an information
                        // message instead of navigation.
                        if (listaVendaMercadoria != null && listaVendaMercadoria.Count > 0)
                        {
                            await Navegar(typeof(VendaDeMercadoriaResultadoViewModel), listaVendaMercadoria);
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("Informação", "Não existe dados para filtro informado.", "ENTENDI");
                        }
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Informação", "Selecione um ou mais sub-grupos antes de continuar.", "ENTENDI");
                    }
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Informação", "Selecione uma empresa antes de continuar.", "ENTENDI");
                }
            }catch(Exception ex)
            {
                // A cancelled operation is shown as the feature being unavailable for the server
                // version. The return still runs the finally block.
                if (ex is OperationCanceledException)
                {
                    await Application.Current.MainPage.DisplayAlert("Informação", "Desculpe, esta funcionalidade não esta disponível para a sua versão do Zentrix Server Global. ", "ENTENDI");
                    return;
                }

                // Any other error is shown with its Message appended, through the handler that
                // shows the error and goes back to the previous page.
                string mensagem = "Ocorreu um erro ao carregar os dados. Por favor, entre em contato com o Suporte da Zentrix Tecnologia.\nMotivo: " + ex.Message;
                await MostrarMensagemErroEVoltarTelaAnterior(mensagem);
            }
            finally
            {
                this.AlterarStatusBotaoParaAguardando(false);
            }
        }

        /// <summary>
        /// Builds the report rows from the server list: fuel items one line each, products and
        /// composites grouped by subgroup. Returns null when the server sends nothing.
        /// </summary>
        private async Task<IList<VendaMercadoriaDTO>> ObterVendaMercadoria(string idsSubGrupos)
        {
            ETipoMercadoria? tipoMercadoria = null;
            // The merchandise type is passed as null. The company id goes as a string, followed by
            // the joined subgroup ids and the cost type id.
            var lista = await FactoryClienteRest.Instancia.RelatoriosVenda.ObterVendaMercadoria(this.DataInicial, this.DataFinal, 2, this.Empresa.IdEmpresa.ToString(), idsSubGrupos, tipoMercadoria, this.TipoCustoMercadoria.IdTipoCusto);

            if (lista != null && lista.Count > 0)
            {
                const int valorCem = 100;

                // Fuel rows are grouped by Descricao and their values summed. Participacao divides
                // by the quantity of every returned row, products included. For example, 50 of 200
                // gives 25. LucroPercentual is gross profit times 100 over total average cost, so
                // profit 30 over cost 120 gives 25. A zero cost gives 0.
                IList<VendaMercadoriaDTO> agrupamentos = lista
                    .Where(x => ETipoMercadoria.Combustivel.Equals(x.TipoMercadoria)).GroupBy(x => x.Descricao)
                    .Select(x => new VendaMercadoriaDTO
                    {
                        Descricao = x.Key,
                        Valor = x.Sum(v => v.Valor),
                        Quantidade = x.Sum(v => v.Quantidade),
                        LucroBruto = x.Sum(v => v.LucroBruto),
                        TipoMercadoria = ETipoMercadoria.Combustivel,
                        TotalCustoMedio = x.Sum(v => v.TotalCustoMedio),
                        Participacao = (x.Sum(s => s.Quantidade) * valorCem) / lista.Sum(s => s.Quantidade),
                        LucroPercentual = x.Sum(v => v.TotalCustoMedio) == 0 ? 0 : (x.Sum(v => v.LucroBruto) * valorCem) / x.Sum(v => v.TotalCustoMedio)
                    }).ToList();

                // Each fuel line becomes its own one-item ListaVendas, so fuel lines and subgroup
                // lines both carry a detail list.
                foreach (var venda in agrupamentos)
                {
                    venda.ListaVendas = new List<VendaMercadoriaDTO> { venda };
                }

                // Products and composites are grouped by NomeSubGrupo and all typed as Produto.
                // Each subgroup's ListaVendas regroups its rows by Descricao. Inner Participacao
                // is measured against the subgroup's own quantity, so an item of 10 in a subgroup
                // of 40 gives 25. The outer Participacao is measured against the whole list.
                var agrupamentosSubGrupo = lista
                    .Where(x => ETipoMercadoria.Produto.Equals(x.TipoMercadoria) || ETipoMercadoria.Composto.Equals(x.TipoMercadoria)).GroupBy(x => x.NomeSubGrupo)
                    .Select(x => new VendaMercadoriaDTO
                    {
                        NomeSubGrupo = x.Key,
                        Valor = x.Sum(v => v.Valor),
                        Quantidade = x.Sum(v => v.Quantidade),
                        LucroBruto = x.Sum(v => v.LucroBruto),
                        TipoMercadoria = ETipoMercadoria.Produto,
                        TotalCustoMedio = x.Sum(v => v.TotalCustoMedio),
                        Participacao = (x.Sum(s => s.Quantidade) * valorCem) / lista.Sum(s => s.Quantidade),
                        LucroPercentual = x.Sum(v => v.TotalCustoMedio) == 0 ? (decimal?)0.00 : (x.Sum(v => v.LucroBruto) * valorCem) / x.Sum(v => v.TotalCustoMedio),
                        ListaVendas = x.GroupBy(b => b.Descricao).Select(y => new VendaMercadoriaDTO
                        {
                            Valor = y.Sum(v => v.Valor),
                            Descricao = y.Key,
                            Quantidade = y.Sum(v => v.Quantidade),
                            LucroBruto = y.Sum(v => v.LucroBruto),
                            TipoMercadoria = ETipoMercadoria.Produto,
                            TotalCustoMedio = y.Sum(v => v.TotalCustoMedio),
                            Participacao = (y.Sum(s => s.Quantidade) * valorCem) / x.Sum(s => s.Quantidade),
                            LucroPercentual = y.Sum(v => v.TotalCustoMedio) == 0 ? (decimal?)0.00 : (y.Sum(v => v.LucroBruto) * valorCem) / y.Sum(v => v.TotalCustoMedio),
                        }).ToList()
                    }).ToList();

                // Fuel entries come first, then the subgroup entries, with Union dropping any
                // repeated element. With no subgroup entries, the fuel list alone is returned,
                // even when it is empty.
                return (agrupamentosSubGrupo.Count > 0) ? agrupamentos.Union(agrupamentosSubGrupo).ToList() : agrupamentos;
            }
            return null;
        }

        #endregion
    }
}
