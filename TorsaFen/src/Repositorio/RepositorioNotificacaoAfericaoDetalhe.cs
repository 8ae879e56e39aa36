/*
 * Maps AfericaoDetalhe models to NotificacaoAfericao rows and back, using the shared connection.
 * Saving upserts by IdNotificacao: ExisteRegistro queries for that id and InsertOrUpdate picks
 * update or insert. Rows can be removed per CNPJ or per notification id, and listed for one CNPJ
 * or for all of them when none is given.
 */
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Repositorio.Tabelas;
using SQLite;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace TorsaFen.Meta.Repositorio
{
    public class RepositorioNotificacaoAfericaoDetalhe : IRepositorioNotificacaoAfericaoDetalhe
    {
        private SQLiteAsyncConnection Conexao { get; set; }

        public RepositorioNotificacaoAfericaoDetalhe(SQLiteAsyncConnection conexao)
        {
            this.Conexao = conexao;
        }

        public async Task RemoverTodos(string cnpj)
        {
            // Compares with '=', so a null cnpj matches no row, since NULL never equals anything
            // in SQL.
            await this.Conexao.ExecuteAsync("DELETE from NotificacaoAfericao WHERE Cnpj = @cnpj", cnpj);
        }

        public async Task RemoverDetalhe(long idNotificacao)
        {
            await this.Conexao.ExecuteAsync("DELETE from NotificacaoAfericao WHERE IdNotificacao = @idNotificacao", idNotificacao);
        }

        public async Task SalvaNotificacao(AfericaoDetalhe afericao)
        {
            // Null IdNotificacao and IdEmpresa become 0, so every detail saved without an id is
            // checked for existence under IdNotificacao 0. DataHora is taken from DataHoraProxy.
            var afericaoTabela = new NotificacaoAfericao
            {
                IdNotificacao = afericao.IdNotificacao.GetValueOrDefault(),
                Bico = afericao.Bico,
                Descricao = afericao.Descricao,
                IdEmpresa = afericao.IdEmpresa.GetValueOrDefault(),
                Caixa = afericao.Caixa,
                DataHora = afericao.DataHoraProxy,
                Frentista = afericao.Frentista,
                Litros = afericao.Litros,
                Cnpj = afericao.Cnpj
            };

            await InsertOrUpdate(afericaoTabela);
        }

        public async Task<ObservableCollection<AfericaoDetalhe>> TodosImp(string cnpj)
        {
            IList<NotificacaoAfericao> registros;

            // A null, empty or whitespace cnpj lists every row instead of filtering.
            if (string.IsNullOrWhiteSpace(cnpj))
            {
                registros = await Conexao.QueryAsync<NotificacaoAfericao>("SELECT * FROM [NotificacaoAfericao]");
            }
            else
            {
                registros = await Conexao.QueryAsync<NotificacaoAfericao>("SELECT * FROM [NotificacaoAfericao] WHERE Cnpj = @cnpj", cnpj);
            }

            // Bico and Caixa come back as text through ToString. Convert.ToDateTime throws if a
            // stored DataHora cannot be read as a date, which fails the whole listing.
            return new ObservableCollection<AfericaoDetalhe>(
                registros.Select(x => new AfericaoDetalhe
                {
                    IdNotificacao = x.IdNotificacao,
                    Litros = x.Litros,
                    Descricao = x.Descricao,
                    IdEmpresa = x.IdEmpresa,
                    Frentista = x.Frentista,
                    Bico = x.Bico.ToString(),
                    Caixa = x.Caixa.ToString(),
                    DataHora = Convert.ToDateTime(x.DataHora),
                    Cnpj = x.Cnpj
                }).ToList());
        }

        private async Task<bool> ExisteRegistro(long idNotificacao)
        {
            var dados = await Conexao.QueryAsync<NotificacaoAfericao>("SELECT * FROM NotificacaoAfericao WHERE IdNotificacao = @idNotificacao", idNotificacao);

            return dados.Count > 0;
        }

        /// <summary>
        /// The existence check and the write are separate statements. The first save of an id
        /// inserts, and any later save of the same id updates.
        /// </summary>
        private async Task InsertOrUpdate(NotificacaoAfericao notificacao)
        {
            if (await ExisteRegistro(notificacao.IdNotificacao))
            {
                await this.Conexao.UpdateAsync(notificacao);
            }
            else
            {
                await this.Conexao.InsertAsync(notificacao);
            }
        }
    }
}
