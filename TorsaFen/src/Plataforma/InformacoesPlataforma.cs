/*
 * Groups platform services as settable properties behind IInformacoesPlataforma: text file access,
 * a code reader, email sending and a media service.
 */
using TorsaFen.Meta.Arquivo;
using TorsaFen.Meta.Repositorio;
using TorsaFen.Meta.Utilitarios;

namespace TorsaFen.Meta.Plataforma
{
    public class InformacoesPlataforma : IInformacoesPlataforma
    {
        public IArquivoTexto Arquivo { get; set; }
        public ILeitorCodigo LeitorCodigo { get; set; }
        public IEmailEnvio Email { get; set; }
        public IMediaService MediaService { get; set; }
    }
}
