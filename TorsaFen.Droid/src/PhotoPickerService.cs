using System.IO;
using System.Threading.Tasks;
using TorsaFen.Dispositivo;
using TorsaFen.Meta.Arquivo;

namespace TorsaFen.Droid
{
    /// <summary>
    /// Opens the phone's photo gallery; the stream of the chosen image, or null when the user
    /// cancels.
    /// </summary>
    public class PhotoPickerService : IPhotoPickerService
    {
        public Task<Stream> GetImageStreamAsync()
        {
            return Task.FromResult(Aparelho.AbrirGaleria());
        }
    }
}
