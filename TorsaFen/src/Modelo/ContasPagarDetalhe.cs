/*
 * Describes an accounts-payable notification for display. It keeps the due date, number, value and
 * account type, builds its title from the due date and builds its message line from number, value
 * and type.
 */
using System;
using Xamarin.Forms;
using Plugin.FilePicker.Abstractions;
using TorsaFen.Meta.Utilitarios.Enum;

namespace TorsaFen.Meta.Modelo
{
    public class ContasPagarDetalhe : IDetalheNotificacaoRecebida
    {
        /// <summary>
        /// Each read builds a new image source from the file apagar.png.
        /// </summary>
        public ImageSource ImagemRemover => ImageSource.FromFile("apagar.png");

        public string googlesent_time { get; set; }

        public string googlemessage_id { get; set; }
        public long? IdNotificacao { get; set; }
        public DateTime Vencimento { get; set; }
        public string Observacao { get; set; }
        public string Valor { get; set; }
        public long Numero { get; set; }
        public string TipoConta { get; set; }
        public string Cnpj { get; set; }
        public long IdEmpresa { get; set; }
        public ETipoNotificacaoMobile TipoNotificacao { get; set; }

        /// <summary>
        /// The title shows only the date, so the time of day is dropped.
        /// </summary>
        public string TituloNotificacao => Vencimento.ToString("dd/MM/yyyy");
        public string DescricaoMensagem => $"Nº: {Numero} VALOR: {Valor} TIPO: {TipoConta}";
        public string CaminhoImagem => "contasPagar.png";
    }
}
