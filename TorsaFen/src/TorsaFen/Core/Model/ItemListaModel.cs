namespace TorsaFen.Core.Model
{
    /// <summary>
    /// Model da lista
    /// </summary>
    public class ItemListaModel
    {
        /// <summary>
        /// Titulo da notificacao
        /// </summary>
        public string TituloNotificacao { get; set; }

        /// <summary>
        /// Descricao da mensagem
        /// </summary>
        public string DescricaoMensagem { get; set; }

        /// <summary>
        /// Caminho da imagem do status
        /// </summary>
        public string CaminhoImagem { get; set; }

        /// <summary>
        /// Cor do texto
        /// </summary>
        public string CorFonte { get; set; }
    }
}
