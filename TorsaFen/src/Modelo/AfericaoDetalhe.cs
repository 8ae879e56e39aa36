using TorsaFen.Meta.Utilitarios.Enum;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace TorsaFen.Meta.Modelo
{
    /// <summary>
    /// Representação de uma Notificação para Aferição / Teste de Mangueiras
    /// </summary>
    public class AfericaoDetalhe
    {
        /// <summary>
        ///  Identificar - IdEmpresa de Onde Originou 
        /// </summary>
        public long? IdEmpresa { get; set; }

        /// <summary>
        /// Identificador - Cnpj da Empresa de onde a aferição foi a oriundo 
        /// </summary>
        public string Cnpj { get; set; }

        /// <summary>
        /// Descrição da Empresa de onde originou a aferição 
        /// </summary>
        public string Descricao { get; set; }

        /// <summary>
        /// Número do Bico de onde originou a aferição 
        /// </summary>
        public string Bico { get; set; }

        /// <summary>
        /// Código do Caixa Central
        /// </summary>
        public string Caixa { get; set; }

        /// <summary>
        /// Quantidade de Litros Aferido 
        /// </summary>
        public decimal Litros { get; set; }

        /// <summary>
        /// Nome do Frentista que realizou a confêrencia 
        /// </summary>
        public string Frentista { get; set; }

        /// <summary>
        /// Variável para identificar se a aferição foi devidamente notificada 
        /// </summary>
        public bool NotificadoSucesso { get; set; }

        /// <summary>
        ///  Data e Hora da Aferição
        /// </summary>
        public DateTime DataHora { get; set; }

        /// <summary>
        /// Identificador da Notificação do Push
        /// </summary>
        public long? IdNotificacao { get; set; }

        /// <summary>
        /// Tipo de Notificação que Originou - Certamente é Aferição
        /// </summary>
        public ETipoNotificacaoMobile TipoNotificacao { get; set; }

        /// <summary>
        /// Imagem que representa a Aferição de Mangueiras
        /// </summary>
        public string CaminhoImagem => "afericao.png";

        /// <summary>
        /// Data e Hora Formatada conforme o padrão de formatação(dd/MM/yyyy HH:mm:ss)
        /// </summary>
        public string DataHoraProxy => DataHora.ToString("dd/MM/yyyy HH:mm:ss");

        /// <summary>
        /// Quantidade de Litros formatada conforme o padrão de formatação para litros com 3 casas decimais. 
        /// </summary>
        public string LitrosProxy => Litros.ToString("N3", CultureInfo.CurrentCulture);

        /// <summary>
        /// Nome do Frentista ou Identificação que o Mesmo Não foi preenchido durante o teste de Mangueiras
        /// </summary>
        public string FrentistaProxy
        {
            get
            {
                // An empty or blank name is treated as no attendant linked to the test.
                if (!string.IsNullOrWhiteSpace(Frentista))
                    return Frentista;
                else
                    return "SEM FRENTISTA VINCULADO";
            }
        }

        /// <summary>
        /// Descritivo da Aferição que será indentificado dentro do Corpo da Mensagem [Bico + Caixa + Frentista]
        /// </summary>
        public string DescricaoMensagem => $"Bico: {Bico} Caixa: {this.Caixa} Frentista: {FrentistaProxy}";
        /// <summary>
        /// Título da Aferição / Teste de Mangueiras. [Data + Litros Aferidos]
        /// </summary>
        public string TituloNotificacao => DataHora.ToString("dd/MM/yyyy HH:mm:ss") + " Litros: " + Litros.ToString("N3", CultureInfo.CurrentCulture);
    }
}
