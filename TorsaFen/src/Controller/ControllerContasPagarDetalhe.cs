/*
 * Converts a notification JObject to text and parses it as a ContasPagarDetalhe, so malformed
 * content throws there.
 */
using TorsaFen.Meta.Modelo;
using TorsaFen.Meta.Utilitarios.Enum;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TorsaFen.Meta.Controller
{
	public class ControllerContasPagarDetalhe
	{
        public void PersistirNotificacao(JObject notificacao)
        {
            JsonConvert.DeserializeObject<ContasPagarDetalhe>(notificacao.ToString());
        }
    }
}
