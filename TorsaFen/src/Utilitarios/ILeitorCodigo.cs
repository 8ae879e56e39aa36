/*
 * Reads a code asynchronously and returns its text.
 */
using System.Threading.Tasks;

namespace TorsaFen.Meta.Utilitarios
{
    public interface ILeitorCodigo
    {
        Task<string> Ler();
    }
}
