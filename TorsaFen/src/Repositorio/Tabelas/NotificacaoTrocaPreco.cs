/*
 * SQLite-net table read and written by the price change repository, whose raw SQL uses this class
 * name and these column names.
 */
using SQLite;

namespace TorsaFen.Meta.Repositorio.Tabelas
{
    /// <summary>
    /// Local row of a price change; DataHora is kept as text (dd/MM/yyyy HH:mm:ss).
    /// </summary>
    public class NotificacaoTrocaPreco
    {
        /// <summary>
        /// One row per notification; a push saved without an id gets 0.
        /// </summary>
        [PrimaryKey]
        public long IdNotificacao { get; set; }
        public long? IdEmpresa { get; set; }
        public long? IdBico { get; set; }
        public string NumeroBico { get; set; }
        /// <summary>
        /// Stored as text, so the repository sorts by parsing it in memory rather than in SQL.
        /// </summary>
        public string DataHora { get; set; }
        public long? IdCombustivel { get; set; }
        public string Combustivel { get; set; }
        public decimal PrecoNovo { get; set; }
        public decimal PrecoAntigo { get; set; }
        public string NomeUsuario { get; set; }
        public long? IdUsuario { get; set; }
        public decimal PrecoNivel2Novo { get; set; }
        public decimal PrecoNivel2Antigo { get; set; }
    }
}
