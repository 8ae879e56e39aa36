/*
 * Persists EstoqueMinimoDetalhe notifications per CNPJ. Unlike its sibling repositories, its
 * listing returns an IList instead of an ObservableCollection.
 */
using TorsaFen.Meta.Modelo;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TorsaFen.Meta.Repositorio
{
    public interface IRepositorioNotificacaoEstoqueMinimoDetalhe
    {
        Task RemoverTodos(string cnpj);
        Task RemoverDetalhe(long idNotificacao);
        Task SalvaNotificacao(EstoqueMinimoDetalhe estoqueMinimo);
        Task<IList<EstoqueMinimoDetalhe>> TodosImp(string cnpj);
    }
}
