using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Repositorio.Tabelas;
using SQLite;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace TorsaFen.Meta.Repositorio
{
    public class RepositorioNotificacaoContasPagarDetalhe : IRepositorioNotificacaoContasPagarDetalhe
    {
        private SQLiteAsyncConnection Conexao { get; set; }

        public RepositorioNotificacaoContasPagarDetalhe(SQLiteAsyncConnection conexao)
        {
            this.Conexao = conexao;
        }

        public async Task RemoverTodos(string cnpj)
        {
            try
            {
                // Rows whose Cnpj is NULL are removed together with the given CNPJ's rows,
                // whatever cnpj is passed.
                await this.Conexao.ExecuteAsync("DELETE from NotificacaoContasPagar WHERE Cnpj IS NULL OR Cnpj = @cnpj", cnpj);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task RemoverDetalhe(long idNotificacao)
        {
            try
            {
                await this.Conexao.ExecuteAsync("DELETE from NotificacaoContasPagar WHERE IdNotificacao = @idNotificacao", idNotificacao);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task SalvaNotificacao(ContasPagarDetalhe contasPagar)
        {
            try
            {
                var contas = new NotificacaoContasPagar
                {
                    Cnpj = contasPagar.Cnpj,
                    Valor = contasPagar.Valor,
                    Numero = contasPagar.Numero,
                    IdEmpresa = contasPagar.IdEmpresa,
                    TipoConta = contasPagar.TipoConta,
                    IdNotificacao = contasPagar.IdNotificacao.GetValueOrDefault(),
                    Vencimento = contasPagar.Vencimento.ToString("dd/MM/yyyy HH:mm:ss")
                };

                await InsertOrUpdate(contas);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task<ObservableCollection<ContasPagarDetalhe>> TodosImp(string cnpj)
        {
            // There is no blank-CNPJ branch here: a null cnpj matches no row, so the result is
            // empty.
            var query = await Conexao.QueryAsync<NotificacaoContasPagar>("SELECT * FROM NotificacaoContasPagar WHERE Cnpj = @cnpj", cnpj);

            // Convert.ToDateTime throws if a stored Vencimento cannot be parsed, which fails the
            // whole listing.
            return new ObservableCollection<ContasPagarDetalhe>(
                query.Select(x => new ContasPagarDetalhe
                {
                    Cnpj = x.Cnpj,
                    Valor = x.Valor,
                    Numero = x.Numero,
                    IdEmpresa = x.IdEmpresa,
                    TipoConta = x.TipoConta,
                    IdNotificacao = x.IdNotificacao,
                    Vencimento = Convert.ToDateTime(x.Vencimento)
                }).ToList());
        }

        private async Task<bool> ExisteRegistro(long idNotificacao)
        {
            var dados = await Conexao.QueryAsync<NotificacaoContasPagar>("SELECT * FROM NotificacaoContasPagar WHERE IdNotificacao = @idNotificacao", idNotificacao);

            return dados.Count > 0;
        }

        private async Task InsertOrUpdate(NotificacaoContasPagar notificacao)
        {
            // The check and the write are separate statements. The first save of an id inserts,
            // and later saves of it update.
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
