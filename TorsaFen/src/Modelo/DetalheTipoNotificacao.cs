/*
 * Notification summary with message ids, a title, message text and a mobile notification type.
 * IdNotificacao is kept as a string here.
 */
using TorsaFen.Meta.Utilitarios.Enum;

namespace TorsaFen.Meta.Modelo
{
    public class DetalheTipoNotificacao
    {
        public string googlesent_time { get; set; }

        public string googlemessage_id { get; set; }
        public string IdNotificacao { get; set; }


        public string TituloNotificacao { get; set; }
        public string DescricaoMensagem { get; set; }


        public ETipoNotificacaoMobile Tipo { get; set; }
    }
}
