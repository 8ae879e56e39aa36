/*
 * Holds the real-time fuel sales filter: a company, which starts as the logged-in user's company,
 * a start date, and that company's fuels, each with a Selecionado flag. Choosing a company reloads
 * the fuel list from the REST client, and the select-all switch copies one flag onto every fuel.
 * The search validates company and fuels by throwing OperationCanceledException, which its own
 * catch shows as an information alert. It then requests sales up to today and hands them to the
 * result view model it navigates to.
 */
using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.Cliente;
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.View.Relatorios;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace TorsaFen.Meta.ViewModel.Relatorios
{
    public class VendasTempoRealFiltroViewModel : AViewModel
    {
        public DateTime DataInicial { get => dataInicial; set => dataInicial = value; }
        public bool SelecionadoTodos { get; set; }
        public ICommand ComandoSelecionarTodos { get; set; }

        public bool IsNotBusySelectAll => IsNotBusy;
        public ICommand ComandoSelecionarEmpresa { get; set; }
        public ObservableCollection<Combustivel> Combustiveis { get => combustiveis; set => combustiveis = value; }
        public Command ComandoBuscarVendasTempoReal { get; set; }
        public IEmpresa Empresa { get => empresa; set => empresa = value; }

        private IEmpresa empresa;
        private DateTime dataFinal;
        private DateTime dataInicial;
        private ObservableCollection<Combustivel> combustiveis;

		public VendasTempoRealFiltroViewModel() : base(typeof(VendasTempoRealFiltroPage))
		{
			Empresa = new Empresa(ArquivosSistema.Instancia.ObterUsuarioLogado().Empresa);

			Combustiveis = new ObservableCollection<Combustivel>();
			ComandoLimpar = new Command(LimparCampos);
			ComandoSelecionarTodos = new Command(EventoSelecionarTodos);
			ComandoSelecionarEmpresa = new Command(EventoSelecionarEmpresa);
			ComandoBuscarVendasTempoReal = new Command(EventoBuscarVendasTempoReal);
			
			CarregarCamposData();
			CarregarCombustiveis();
		}

		/// <summary>
		/// Copies the fields into the held Empresa rather than replacing it, raises Empresa, then
		/// reloads the fuels for the new id.
		/// </summary>
		public void CarregarEmpresaSelecionada(Empresa empresa)
		{
			this.Empresa.IdEmpresa = empresa.IdEmpresa;
			this.Empresa.CNPJEmpresa = empresa.CNPJEmpresa;
			this.Empresa.DescricaoEmpresa = empresa.DescricaoEmpresa;

			OnPropertyChanged("Empresa");
			CarregarCombustiveis();
		}

		#region METODOS PRIVADO
		private void LimparCampos()
		{
			this.CarregarCamposData();
			// The placeholder sets only DescricaoEmpresa; if the resulting IdEmpresa is not above
			// 0, the fuel loads leave the list empty.
			this.CarregarEmpresaSelecionada(new Empresa() { DescricaoEmpresa = "NENHUM" });
			this.CarregarCombustiveis();
		}

		private void CarregarCamposData()
		{
			dataFinal = DateTime.Now;
			dataInicial = DateTime.Now;
			OnPropertyChanged(nameof(DataInicial));
		}

		private void ValidarCamposObrigatorios()
		{
			// Validation throws OperationCanceledException so that the search's dedicated catch
			// shows the text as an information alert instead of the generic error message.
			if (Empresa.IdEmpresa <= 0)
				throw new OperationCanceledException("Selecione uma empresa antes de continuar.");

			if (!Combustiveis.Any(x => x.Selecionado))
				throw new OperationCanceledException("Selecione ao menos um combustível antes de continuar.");
		}

		private async void CarregarCombustiveis()
		{
			try
			{
				// Clearing before the request empties the list at once, so the previous company's
				// fuels don't remain while loading or when no company id is set.
				Combustiveis.Clear();
				if (this.Empresa.IdEmpresa > 0)
				{
					long idEmpresa = this.Empresa.IdEmpresa;
					var listaCombustiveis = await FactoryClienteRest.Instancia.Combustivel.ObterTodosCombustiveis(idEmpresa);
					// Loads overlap when the company changes during one: only the answer for the
					// company still chosen fills the list, replacing what another load added.
					if (idEmpresa != this.Empresa.IdEmpresa)
						return;
					Combustiveis.Clear();
					foreach (var item in listaCombustiveis)
					{
						Combustiveis.Add(item);
					}
					OnPropertyChanged("Combustiveis");
				}
			}
			catch (Exception ex)
			{
				await MostrarMensagemErroEVoltarTelaAnterior(ex);
			}
		}

		private void EventoSelecionarTodos()
		{
			// The snapshot keeps the items while the collection is cleared, and the catch re-adds
			// them from it.
			var listaTemp = Combustiveis.ToList();
			try
			{
				// Clearing and re-adding every item makes the collection raise change events, so
				// the list redraws with the new Selecionado values.
				Combustiveis.Clear();
				foreach (var item in listaTemp)
				{
					item.Selecionado = this.SelecionadoTodos;
					Combustiveis.Add(item);
				}
			}
			catch (Exception)
			{
				foreach (var item in listaTemp)
					Combustiveis.Add(item);
			}
			finally
			{
				OnPropertyChanged("Combustiveis");
			}
		}

		private async void EventoSelecionarEmpresa()
		{
			try
			{
				await Navegar(typeof(Filtro.FiltroEmpresaViewModel));
			}
			catch (Exception ex)
			{
				await MostrarMensagemErroEVoltarTelaAnterior(ex);
			}
		}

		private async void EventoBuscarVendasTempoReal()
		{
			try
			{
				// The waiting state is set before validation, so each catch turns it off again,
				// including after a validation message.
				AlterarStatusBotaoParaAguardando(true);

				ValidarCamposObrigatorios();

				var listaSelecionados = Combustiveis.Where(x => x.Selecionado).ToList();
				if (listaSelecionados.Count == 0)
					listaSelecionados = Combustiveis.ToList();

                // The period runs from DataInicial to DateTime.Today, which is today's date at
                // 00:00.
                var vendasFiltradas = await FactoryClienteRest.Instancia.RelatoriosVenda.ObterVendaCombustivelEmTempoReal(DataInicial, DateTime.Today, Empresa.IdEmpresa, listaSelecionados);
                AlterarStatusBotaoParaAguardando(false);

				if (vendasFiltradas != null && vendasFiltradas.Count > 0)
				{
					// When every returned row has Gerenciador true, a row labelled "NÃO EXISTEM
					// VENDAS" with zero litres and zero sales is added to the list.
					if (!vendasFiltradas.Any(x => !x.Gerenciador))
                    {
						vendasFiltradas.Add(new VendasTempoRealDetalhe() { DescricaoCombustivel = "NÃO EXISTEM VENDAS", TotalLitros = 0M, TotalVendas = 0M });
                    }

					// Navegar returns the new view model; the rows are handed over after
					// navigation by calling BuscarVendas on that instance.
					var vendaResultadoViewModel = await Navegar(typeof(VendasTempoRealResultadoViewModel)) as VendasTempoRealResultadoViewModel;
					vendaResultadoViewModel.BuscarVendas(vendasFiltradas);
				}
				else
					await Application.Current.MainPage.DisplayAlert("Informação", "Não existe dados para filtro informado.", "ENTENDI");
			}
			catch (OperationCanceledException ex)
			{
				AlterarStatusBotaoParaAguardando(false);
				await Application.Current.MainPage.DisplayAlert("Informação", ex.Message, "ENTENDI");
			}
			catch (Exception ex)
			{
				AlterarStatusBotaoParaAguardando(false);
				// Other errors show the message after "Motivo: " in an alert and leave the filter
				// screen open.
				var mensagem = "Ocorreu um erro ao carregar os dados. Por favor, entre em contato com o Suporte da Exemplo Sistemas.\n" +
							   "Motivo: " + ex.Message;
				await Application.Current.MainPage.DisplayAlert("Informação", mensagem, "ENTENDI");
			}
		}
		#endregion
	}
}
