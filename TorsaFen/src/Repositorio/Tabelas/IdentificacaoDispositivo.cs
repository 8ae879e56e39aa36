/*
 * SQLite row pairing a device identification, which is the primary key, with a token.
 */
using SQLite;

namespace TorsaFen.Meta.Repositorio.Tabelas
{
    public class IdentificacaoDispositivo
    {
        [PrimaryKey]
        public string Identificacao { get; set; }

        public string Token { get; set; } 
    }
}
