/*
 * SQLite row for an accounts-payable notification keyed by IdNotificacao, with the due date and
 * the value stored as text.
 */
using SQLite;

namespace TorsaFen.Meta.Repositorio.Tabelas
{
    public class NotificacaoContasPagar
    {
        [PrimaryKey]
        public long IdNotificacao { get; set; }
        public string Vencimento { get; set; }
        public string Valor { get; set; }
        public long Numero { get; set; }
        public string TipoConta { get; set; }
        public long IdEmpresa { get; set; }
        public string Cnpj { get; set; }
    }
}
