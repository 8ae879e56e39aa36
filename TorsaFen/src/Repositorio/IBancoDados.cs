/*
 * Entry point to the local database: it opens a connection, creates the database, and exposes the
 * device repository plus one repository per notification kind. Only RepositorioTrocaPreco can be
 * replaced through a setter.
 */
namespace TorsaFen.Meta.Repositorio
{
    public interface IBancoDados
    {
        void AbrirConexao();
        void CriarBancoDados();
        IRepositorioDispositivo RepositorioDispositivo { get; }
        IRepositorioNotificacaoAfericaoDetalhe RepositorioAfericao { get; }
        IRepositorioNotificacaoContasPagarDetalhe RepositorioContasPagar { get; }
        IRepositorioNotificacaoEstoqueMinimoDetalhe RepositorioEstoqueMinimo { get; }
        IRepositorioNotificacaoTrocaPreco RepositorioTrocaPreco { get; set; }
    }
}
