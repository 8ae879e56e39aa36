/*
 * Opens one SQLite database file under the local application data folder, makes sure the device
 * table and every notification table exist, and gives the same connection to the five repositories
 * exposed as properties. The constructor fixes the order: CriarBancoDados must run before
 * AbrirConexao, because it is what assigns the connection the repositories receive.
 */
using TorsaFen.Meta.Repositorio.Tabelas;
using SQLite;
using System.IO;
using Xamarin.Essentials;

namespace TorsaFen.Meta.Repositorio
{
    public class BancoDados : IBancoDados
    {
        /// <summary>
        /// Single connection shared by every repository built in AbrirConexao. Replacing it later
        /// does not reach repositories already built.
        /// </summary>
        private SQLiteAsyncConnection Conexao { get; set; }

        public IRepositorioDispositivo RepositorioDispositivo { get; set; }

        public IRepositorioNotificacaoAfericaoDetalhe RepositorioAfericao { get; set; }

        public IRepositorioNotificacaoContasPagarDetalhe RepositorioContasPagar { get; set; }

        public IRepositorioNotificacaoEstoqueMinimoDetalhe RepositorioEstoqueMinimo { get; set; }

        public IRepositorioNotificacaoTrocaPreco RepositorioTrocaPreco { get; set; }

        public BancoDados()
        {
            CriarBancoDados();
            AbrirConexao();
        }

        public void CriarBancoDados()
        {
            var caminho = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "DB_TalleVex.db3");
            Conexao = new SQLiteAsyncConnection(caminho);
            // Each Wait blocks until its table exists, so no repository is built before its table
            // is in place.
            Conexao.CreateTableAsync<NotificacaoAfericao>().Wait();
            Conexao.CreateTableAsync<IdentificacaoDispositivo>().Wait();
            Conexao.CreateTableAsync<NotificacaoContasPagar>().Wait();
            Conexao.CreateTableAsync<NotificacaoEstoqueMinimo>().Wait();
            Conexao.CreateTableAsync<NotificacaoTrocaPreco>().Wait();
        }

        public void AbrirConexao()
        {
            this.RepositorioDispositivo = new RepositorioDispositivo(Conexao);
            this.RepositorioAfericao = new RepositorioNotificacaoAfericaoDetalhe(Conexao);
            this.RepositorioContasPagar = new RepositorioNotificacaoContasPagarDetalhe(Conexao);
            this.RepositorioEstoqueMinimo = new RepositorioNotificacaoEstoqueMinimoDetalhe(Conexao);
            this.RepositorioTrocaPreco = new RepositorioNotificacaoTrocaPreco(Conexao);
        }
    }
}
