/*
 * Minimum-stock notification shown with a fixed image. Its title is the date plus the stock
 * location, and its message is the full description followed by the balance with two decimals.
 */
using TorsaFen.Meta.Utilitarios.Enum;
using System;

namespace TorsaFen.Meta.Modelo
{
    public class EstoqueMinimoDetalhe
    {
        public string CaminhoImagem => "estoqueMinimo.png";


        public string Cnpj { get; set; }
        public DateTime Data { get; set; }
        public decimal Saldo { get; set; }
        public long? IdEmpresa { get; set; }
        public string LocalEstoque { get; set; }
        public long? IdNotificacao { get; set; }
        public string DescricaoCompleta { get; set; }
        public ETipoNotificacaoMobile TipoNotificacao { get; set; }


        public string TituloNotificacao => Data.ToString("dd/MM/yyyy") + " - " + LocalEstoque;

        /// <summary>
        /// Format "n2" uses the current culture because none is passed.
        /// </summary>
        public string DescricaoMensagem => $"{DescricaoCompleta} SALDO: {Saldo.ToString("n2")}";
    }
}
