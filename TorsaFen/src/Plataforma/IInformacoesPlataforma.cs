/*
 * Bundles four platform services as settable properties: email sending, code reading, an
 * IArquivoTexto and image resizing. One object can then hand all of them to shared code.
 */
using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.Utilitarios;

namespace TorsaFen.Meta.Plataforma
{
    public interface IInformacoesPlataforma
    {
        IEmailEnvio Email { get; set; }
        ILeitorCodigo LeitorCodigo { get; set; }
        IArquivoTexto Arquivo { get; set; }
        IMediaService MediaService { get; set; }
    }
}
