/*
 * Holds the photo, its bytes and its rotation for FotoModalPage. Its plain auto-properties raise
 * no change notice, so the page calls OnPropertyChanged itself after editing them.
 */
using TorsaFen.Meta.ViewModel;
using Xamarin.Forms;

namespace TorsaFen.Meta.View.Principal.Filtro
{
    public class LogoViewModel : AViewModel
    {
        public LogoViewModel() : base(typeof(FotoModalPage))
        {

        }
        public int Rotacao { get; set; }
        public byte[] ImageByte { get; set; }
        public ImageSource Imagem { get; set; }
    }
}
