/*
 * Declares an asynchronous call that returns an image as a readable Stream.
 */
using System.IO;
using System.Threading.Tasks;

namespace TorsaFen.Meta.Arquivo
{
    public interface IPhotoPickerService
    {
        Task<Stream> GetImageStreamAsync();
    }
}
