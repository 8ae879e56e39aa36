/*
 * Declares received-notification details: a string sent time and message id, a title, and an
 * ImageSource for removal.
 */
using Xamarin.Forms;

namespace TorsaFen.Meta.Modelo
{
    public interface IDetalheNotificacaoRecebida
    {
        ImageSource ImagemRemover { get; }
        string googlesent_time { get; set; }
        string googlemessage_id { get; set; }
        string TituloNotificacao { get; }
    }
}
