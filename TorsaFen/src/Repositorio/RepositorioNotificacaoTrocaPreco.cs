using TorsaFen.Meta.Modelo.Notificacoes;
using TorsaFen.Meta.Repositorio.Tabelas;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TorsaFen.Meta.Repositorio
{
    /// <summary>
    /// Keeps fuel price change notifications locally, keyed by IdNotificacao and grouped by
    /// IdEmpresa.
    /// </summary>
    public class RepositorioNotificacaoTrocaPreco : IRepositorioNotificacaoTrocaPreco
    {
        /// <summary>
        /// Connection shared by every method; this class neither opens nor closes it.
        /// </summary>
        SQLiteAsyncConnection Conexao { get; set; }

        public RepositorioNotificacaoTrocaPreco(SQLiteAsyncConnection conexao)
        {
            Conexao = conexao;
        }

        /// <summary>
        /// Clears all price change notifications of one company.
        /// </summary>
        public async Task RemoverTodos(long idEmpresa) => await Conexao.ExecuteAsync("DELETE from NotificacaoTrocaPreco WHERE IdEmpresa = @idEmpresa", idEmpresa);

        /// <summary>
        /// Deletes at most one row, since IdNotificacao is the primary key; no match removes
        /// nothing.
        /// </summary>
        public async Task RemoverDetalhe(long idNotificacao) => await Conexao.ExecuteAsync("DELETE from NotificacaoTrocaPreco WHERE IdNotificacao = @idNotificacao", idNotificacao);

        /// <summary>
        /// A null IdNotificacao is saved as 0, so such notifications replace one another.
        /// </summary>
        public async Task SalvaNotificacao(TrocaPrecoDetalhe trocaPreco)
        {
            var notificacaoTrocaPreco = new NotificacaoTrocaPreco
            {
                IdNotificacao = trocaPreco.IdNotificacao.GetValueOrDefault(),
                IdEmpresa = trocaPreco.IdEmpresa,
                IdBico = trocaPreco.IdBico,
                NumeroBico = trocaPreco.NumeroBico,
                DataHora = trocaPreco.DataHora.ToString("dd/MM/yyyy HH:mm:ss"),
                IdCombustivel = trocaPreco.IdCombustivel,
                Combustivel = trocaPreco.Combustivel,
                PrecoNovo = trocaPreco.PrecoNovo,
                PrecoAntigo = trocaPreco.PrecoAntigo,
                NomeUsuario = trocaPreco.NomeUsuario,
                IdUsuario = trocaPreco.IdUsuario,
                PrecoNivel2Novo = trocaPreco.PrecoNivel2Novo,
                PrecoNivel2Antigo = trocaPreco.PrecoNivel2Antigo,
            };

            // A plain insert of an IdNotificacao already stored would break the primary key, hence
            // the check-first path.
            await InsertOrUpdate(notificacaoTrocaPreco);
        }

        /// <summary>
        /// Newest first by parsed DataHora; ties are ordered by NumeroBico as text, so "10" comes
        /// before "2". An empty result gives an empty list.
        /// </summary>
        public async Task<IList<TrocaPrecoDetalhe>> TodosImp(long idEmpresa)
        {
            return (await Conexao.QueryAsync<NotificacaoTrocaPreco>("SELECT * FROM NotificacaoTrocaPreco WHERE IdEmpresa = @idEmpresa", idEmpresa))
                        .OrderByDescending(x => Convert.ToDateTime(x.DataHora))
                        .ThenBy(x => x.NumeroBico)
                        .Select(x => new TrocaPrecoDetalhe
                        {
                            IdNotificacao = x.IdNotificacao,
                            IdEmpresa = x.IdEmpresa,
                            IdBico = x.IdBico,
                            NumeroBico = x.NumeroBico,
                            DataHora = Convert.ToDateTime(x.DataHora),
                            IdCombustivel = x.IdCombustivel,
                            Combustivel = x.Combustivel,
                            PrecoNovo = x.PrecoNovo,
                            PrecoAntigo = x.PrecoAntigo,
                            NomeUsuario = x.NomeUsuario,
                            IdUsuario = x.IdUsuario,
                            PrecoNivel2Novo = x.PrecoNivel2Novo,
                            PrecoNivel2Antigo = x.PrecoNivel2Antigo
                        }).ToList();
        }

        /// <summary>
        /// Looks at the key across all companies, not only one IdEmpresa.
        /// </summary>
        async Task<bool> ExisteRegistro(long idNotificacao) =>
            (await Conexao.QueryAsync<NotificacaoTrocaPreco>("SELECT * FROM NotificacaoTrocaPreco WHERE IdNotificacao = @idNotificacao", idNotificacao)).Count > 0;

        /// <summary>
        /// Update if the key exists, otherwise insert; the same push saved twice stays one row.
        /// </summary>
        async Task InsertOrUpdate(NotificacaoTrocaPreco notificacao)
        {
            // UpdateAsync locates the row by the [PrimaryKey] IdNotificacao.
            if (await ExisteRegistro(notificacao.IdNotificacao))
                await Conexao.UpdateAsync(notificacao);
            else
                await Conexao.InsertAsync(notificacao);
        }
    }
}
