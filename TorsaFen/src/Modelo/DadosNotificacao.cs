/*
 * Plain holder for a notification's integer identifier, title and full description.
 */
namespace TorsaFen.Meta.Modelo
{
    public class DadosNotificacao
    {
        public int IdenticacaoNotificacao { get; set; }
        public string Titulo { get; set; }
        public string DescricaoCompleta { get; set; }
    }
}
