/*
 * Persists ContasPagarDetalhe notifications. It saves one, returns a CNPJ's entries as an
 * ObservableCollection, and deletes one by notification id or every entry of a CNPJ.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using TorsaFen.Meta.Modelo;

namespace TorsaFen.Meta.Repositorio
{
    public interface IRepositorioNotificacaoContasPagarDetalhe
    {
        Task SalvaNotificacao(ContasPagarDetalhe contasPagar);
        Task<ObservableCollection<ContasPagarDetalhe>> TodosImp(string cnpj);
        Task RemoverDetalhe(long idNotificacao);
        Task RemoverTodos(string cnpj);
    }
}
