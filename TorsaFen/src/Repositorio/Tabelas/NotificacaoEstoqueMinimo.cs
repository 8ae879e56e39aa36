/*
 * SQLite row for a minimum-stock notification keyed by IdNotificacao. The repository writes Data
 * as dd/MM/yyyy HH:mm:ss text.
 */
using SQLite;

namespace TorsaFen.Meta.Repositorio.Tabelas
{
    public class NotificacaoEstoqueMinimo
    {

        [PrimaryKey]
        public long IdNotificacao { get; set; }
        public long IdEmpresa { get; set; }
        public string Cnpj { get; set; }
        public string Data { get; set; }
        public string LocalEstoque { get; set; }
        public string DescricaoCompleta { get; set; }
        public decimal Saldo { get; set; }

    }
}
