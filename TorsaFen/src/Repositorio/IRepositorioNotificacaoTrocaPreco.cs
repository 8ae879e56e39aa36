/*
 * Persists TrocaPrecoDetalhe notifications. Unlike the other notification repositories, it filters
 * and removes them by a long company id instead of a CNPJ string.
 */
using TorsaFen.Meta.Modelo.Notificacoes;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TorsaFen.Meta.Repositorio
{
    public interface IRepositorioNotificacaoTrocaPreco
    {
        Task RemoverTodos(long idEmpresa);
        Task RemoverDetalhe(long idNotificacao);
        Task SalvaNotificacao(TrocaPrecoDetalhe trocaPreco);
        Task<IList<TrocaPrecoDetalhe>> TodosImp(long idEmpresa);
    }
}
