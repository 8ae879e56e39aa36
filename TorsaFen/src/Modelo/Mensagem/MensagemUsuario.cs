/*
 * Data shape for a message addressed to a user of a company, with a required creation time and an
 * optional viewing time.
 */
using System;

namespace TorsaFen.Meta.Modelo.Mensagem
{
    public class MensagemUsuario
    {
        public long? Id { get; set; }
        public long? IdEmpresa { get; set; }
        public long? IdUsuario { get; set; }
        public string Mensagem { get; set; }
        public DateTime DataCriacao { get; set; }
        /// <summary>
        /// Nullable, unlike DataCriacao, so it can stay null when no viewing time is set.
        /// </summary>
        public DateTime? DataVisualizacao { get; set; }
        public bool Exibido { get; set; }
        public ETipoAplicacao TipoAplicacao { get; set; }
        public ETipoMensagem TipoMensagem { get; set; }
    }
}
