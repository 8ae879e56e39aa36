/*
 * SQLite row for a hose-test notification keyed by IdNotificacao. Date and time are kept as text
 * and litres as a decimal.
 */
using SQLite;

namespace TorsaFen.Meta.Repositorio.Tabelas
{
    public class NotificacaoAfericao
    {
        [PrimaryKey]
        public long IdNotificacao { get; set; }
        public string Cnpj { get; set; }
        public long IdEmpresa { get; set; }
        public string Descricao { get; set; }
        public string Bico { get; set; }
        public string DataHora { get; set; }
        public decimal Litros { get; set; }
        public string Frentista { get; set; }
        public string Caixa { get; set; }
    }
}
