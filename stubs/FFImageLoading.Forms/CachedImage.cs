// Stand-in for FFImageLoading.Forms CachedImage: a view showing the image named by Source.
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    /// <summary>
    /// Holds the image to show; a string in XAML converts as for Xamarin.Forms.Image
    /// ("resource://…" gives a UriImageSource with that address).
    /// </summary>
    public class CachedImage : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(CachedImage));

        [TypeConverter(typeof(ImageSourceConverter))]
        public ImageSource Source
        {
            get { return (ImageSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }
    }
}
