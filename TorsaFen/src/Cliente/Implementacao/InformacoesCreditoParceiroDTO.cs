/*
 * Carries a partner's identity and credit settings: term and check limits, blocking flags, note
 * and price-type IDs. It is filled either by deserialization or by copying field by field from a
 * ParceiroNegocio, and the nullable fields keep null when the source is null.
 */
using TorsaFen.Meta.Modelo;

namespace TorsaFen.Meta.Cliente.Implementacao
{
    public class InformacoesCreditoParceiroDTO
    {
        public long Id { get; set; }

        public long IdEmpresa { get; set; }

        public string NomeRazao { get; set; }


        public decimal? LimiteOnlinePrazo { get; set; }

        public bool? BloquearVendaPrazo { get; set; }

        public decimal? LimiteOnlineCheque { get; set; }

        public bool? BloqueiaDevolvido { get; set; }

        public bool Bloqueado { get; set; }

        public string Observacao { get; set; }

        public long? IdTipoPrecoPrazo { get; set; }

        public long? IdTipoPrecoCheque { get; set; }

        public ETipoParceiro TipoParceiro { get; set; }


        /// <summary>
        /// Lets a JSON deserializer create the object and then set the properties.
        /// </summary>
        public InformacoesCreditoParceiroDTO()
        {

        }

        /// <summary>
        /// Copies all twelve properties; a new property needs a matching assignment here or it
        /// stays at its default. A null parceiro throws at the first line.
        /// </summary>
        public InformacoesCreditoParceiroDTO(ParceiroNegocio parceiro)
        {
            Id = parceiro.Id;
            IdEmpresa = parceiro.IdEmpresa;
            NomeRazao = parceiro.NomeRazao;
            TipoParceiro = parceiro.TipoParceiro;

            LimiteOnlinePrazo = parceiro.LimiteOnlinePrazo;
            LimiteOnlineCheque = parceiro.LimiteOnlineCheque;
            BloquearVendaPrazo = parceiro.BloquearVendaPrazo;
            BloqueiaDevolvido = parceiro.BloqueiaDevolvido;
            Bloqueado = parceiro.Bloqueado;
            Observacao = parceiro.Observacao;

            IdTipoPrecoPrazo = parceiro.IdTipoPrecoPrazo;
            IdTipoPrecoCheque = parceiro.IdTipoPrecoCheque;

        }
    }
}
