using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Repositorio.Tabelas;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TorsaFen.Meta.Repositorio
{
    public class RepositorioNotificacaoEstoqueMinimoDetalhe : IRepositorioNotificacaoEstoqueMinimoDetalhe
    {
        SQLiteAsyncConnection Conexao { get; set; }

        public RepositorioNotificacaoEstoqueMinimoDetalhe(SQLiteAsyncConnection conexao)
        {
            Conexao = conexao;
        }

        public async Task RemoverTodos(string cnpj) => await Conexao.ExecuteAsync("DELETE from NotificacaoEstoqueMinimo WHERE Cnpj = @cnpj", cnpj);

        public async Task RemoverDetalhe(long idNotificacao) => await Conexao.ExecuteAsync("DELETE from NotificacaoEstoqueMinimo WHERE IdNotificacao = @idNotificacao", idNotificacao);

        public async Task SalvaNotificacao(EstoqueMinimoDetalhe estoque)
        {
            // Null IdNotificacao and IdEmpresa become 0, so every notification without an id
            // shares key 0 and replaces the last one saved. The date is stored as dd/MM/yyyy
            // HH:mm:ss text.
            var notificacaoEstoqueMinimo = new NotificacaoEstoqueMinimo
            {
                IdNotificacao = estoque.IdNotificacao.GetValueOrDefault(),
                Cnpj = estoque.Cnpj,
                Saldo = estoque.Saldo,
                LocalEstoque = estoque.LocalEstoque,
                DescricaoCompleta = estoque.DescricaoCompleta,
                IdEmpresa = estoque.IdEmpresa.GetValueOrDefault(),
                Data = estoque.Data.ToString("dd/MM/yyyy HH:mm:ss")
            };

            await InsertOrUpdate(notificacaoEstoqueMinimo);
        }

        public async Task<IList<EstoqueMinimoDetalhe>> TodosImp(string cnpj)
        {
            // Convert.ToDateTime parses the stored text with the current culture. The day-first
            // text written by SalvaNotificacao therefore needs a culture that reads dates day
            // first.
            return (await Conexao.QueryAsync<NotificacaoEstoqueMinimo>("SELECT * FROM NotificacaoEstoqueMinimo WHERE Cnpj = @cnpj", cnpj))
                                        .Select(x => new EstoqueMinimoDetalhe
                                        {
                                            Cnpj = x.Cnpj,
                                            Saldo = x.Saldo,
                                            IdEmpresa = x.IdEmpresa,
                                            LocalEstoque = x.LocalEstoque,
                                            IdNotificacao = x.IdNotificacao,
                                            Data = Convert.ToDateTime(x.Data),
                                            DescricaoCompleta = x.DescricaoCompleta
                                        }).ToList();
        }

        /// <summary>
        /// Loads the full matching rows only to test whether any row has this id.
        /// </summary>
        async Task<bool> ExisteRegistro(long idNotificacao) =>
            (await Conexao.QueryAsync<NotificacaoEstoqueMinimo>("SELECT * FROM NotificacaoEstoqueMinimo WHERE IdNotificacao = @idNotificacao", idNotificacao)).Count > 0;

        async Task InsertOrUpdate(NotificacaoEstoqueMinimo notificacao)
        {
            // Updates when the id already exists and inserts otherwise. UpdateAsync finds the row
            // by its primary key, IdNotificacao.
            if (await ExisteRegistro(notificacao.IdNotificacao))
                await Conexao.UpdateAsync(notificacao);
            else
                await Conexao.InsertAsync(notificacao);
        }
    }
}
