/*
 * Persists AfericaoDetalhe notifications. It saves one, lists those of a CNPJ as an
 * ObservableCollection, and deletes one by notification id or all of a CNPJ.
 */
using TorsaFen.Meta.Modelo;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace TorsaFen.Meta.Repositorio
{
    public interface IRepositorioNotificacaoAfericaoDetalhe
    {
        Task RemoverTodos(string cnpj);
        Task RemoverDetalhe(long idNotificacao);
        Task SalvaNotificacao(AfericaoDetalhe afericao);
        Task<ObservableCollection<AfericaoDetalhe>> TodosImp(string cnpj);
    }
}
