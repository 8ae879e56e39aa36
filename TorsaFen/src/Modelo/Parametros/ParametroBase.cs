using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.Modelo.Enumerable;
using System;

namespace TorsaFen.Meta.Modelo.Parametros
{
    /// <summary>
    /// Representa a classe de todos os Parametros a serem serializados
    /// </summary>
    public class ParametroBase
    {
        /// <summary>
        /// Construtor que recebe a ação, json e CNPJ
        /// </summary>
        /// <param name="acao">Ação a ser executada</param>
        /// <param name="json">Json</param>
        /// <param name="cnpj">CNPJ</param>
        public ParametroBase(EAcaoCliente acao, string json, string cnpj)
        {
            // Request envelope for an action: the payload travels as a JSON string with the store
            // CNPJ and this app's key.
            this.Json = json;
            this.Acao = acao;
            this.Cnpj = cnpj;
            // Every request carries the key stored on the device, so ArquivosSistema must be ready
            // before any parameter is built.
            this.Identificador = ArquivosSistema.Instancia.ObterChaveAplicativo();
        }

        /// <summary>
        /// Construtor que recebe a operação, json e CNPJ
        /// </summary>
        /// <param name="operacao">Operação a ser executada</param>
        /// <param name="json">Json</param>
        /// <param name="cnpj">CNPJ</param>
        public ParametroBase(String operacao, string json, string cnpj)
        {
            // Named operation variant; Acao keeps its enum default here.
            this.Json = json;
            this.Cnpj = cnpj;
            this.Operacao = operacao;
            this.Identificador = ArquivosSistema.Instancia.ObterChaveAplicativo();
        }

        /// <summary>
        /// Representa  get e o set da propriedade do CNPJ do Cliente Lojista
        /// </summary>
        public string Cnpj { get; set; }

        /// <summary>
        /// Representa o get e o set da propriedade do JSON a ser serializado
        /// </summary>
        public string Json { get; set; }
        
        /// <summary>
        /// Representa o get e o set da propriedade da Operação
        /// </summary>
        public string Operacao { get; set; }

        /// <summary>
        /// Representa o get e o set da propriedade da Acao a ser executada
        /// </summary>
        public EAcaoCliente Acao { get; set; }

        /// <summary>
        /// Representa o get e o set da propriedade do Identificador
        /// </summary>
        public string Identificador { get; set; }
    }
}
