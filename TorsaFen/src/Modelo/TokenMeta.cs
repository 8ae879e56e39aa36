/*
 * A token record with key, creation time, optional use time, the user who used it and a linked
 * action description. A token counts as used exactly when a use time is set, and only unused
 * tokens can be deleted. The proxies replace missing values with fixed labels for display.
 */
using System;

namespace TorsaFen.Meta.Modelo
{
    public class TokenMeta
    {
        private const string DescricaoSemAcao = "SEM AÇÃO VINCULADA";

        private const string DescricaoNaoUtilizado = "NÃO UTILIZADO";

        public long? Id { get; set; }

        public string Chave { get; set; }

        public DateTime DataHoraCriacao { get; set; }

        public DateTime? DataHoraUtilizacao { get; set; }

        public string UsuarioUtilizou { get; set; }

        public string DescricaoAcaoPDV { get; set; }

        public bool PodeExcluir
        {
            get { return !this.Utilizado; }
        }

        public bool Utilizado
        {
            get { return this.DataHoraUtilizacao.HasValue; }
        }

        public string DataHoraCriacaoProxy
        {
            get { return this.DataHoraCriacao.ToString("dd/MM/yyyy HH:mm:ss"); }
        }

        public string DescricaoAcaoPDVProxy
        {
            get
            {
                // A null, empty or whitespace description shows SEM AÇÃO VINCULADA.
                return !string.IsNullOrWhiteSpace(this.DescricaoAcaoPDV) ?
                    this.DescricaoAcaoPDV : DescricaoSemAcao;
            }
        }

        public string UsuarioUtilizouProxy
        {
            get
            {
                // This checks only the user field, independently of the use time, so the two
                // proxies can disagree if only one of them is set.
                return !string.IsNullOrWhiteSpace(this.UsuarioUtilizou) ?
                    this.UsuarioUtilizou : DescricaoNaoUtilizado;
            }
        }

        public string DataHoraUtilizacaoProxy
        {
            get
            {
                // Uses the same test as Utilizado, so NÃO UTILIZADO appears exactly when
                // PodeExcluir is true.
                return this.DataHoraUtilizacao == null ?
                    DescricaoNaoUtilizado : this.DataHoraUtilizacao.Value.ToString("dd/MM/yyyy HH:mm:ss");
            }
        }
    }
}
