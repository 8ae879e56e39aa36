/*
 * Decodes the image bytes with SkiaSharp, scales the bitmap by one factor for both sides, and
 * re-encodes it at quality 90. The new bytes go back to the caller; the codec, bitmaps, image and
 * encoded data are disposed on the way out.
 */
using System;
using SkiaSharp;
using TorsaFen.Meta.Utilitarios;

namespace TorsaFen.Droid
{
    /// <summary>
    /// Scales the image to fit inside width×height, keeping its proportions. A PNG stays PNG; any
    /// other image comes back as JPEG.
    /// </summary>
    public class MediaService : IMediaService
    {
        public byte[] ResizeImage(byte[] imageData, float width, float height)
        {
            using (var codec = SKCodec.Create(new SKMemoryStream(imageData)))
            using (var original = SKBitmap.Decode(codec))
            {
                var formato = codec.EncodedFormat == SKEncodedImageFormat.Png ? SKEncodedImageFormat.Png : SKEncodedImageFormat.Jpeg;
                // The smaller ratio makes both sides fit, and ratios above 1 enlarge: 400×200 into
                // 100×100 gives min(0.25, 0.5) = 0.25, so 100×50.
                var escala = Math.Min(width / original.Width, height / original.Height);
                // Math.Max keeps each side at least 1 pixel: a 1000×2 image at 0.25 gives 250×1,
                // not 250×0.
                var tamanho = new SKImageInfo(Math.Max(1, (int)Math.Round(original.Width * escala)), Math.Max(1, (int)Math.Round(original.Height * escala)));

                using (var redimensionada = original.Resize(tamanho, SKFilterQuality.High))
                using (var imagem = SKImage.FromBitmap(redimensionada))
                using (var dados = imagem.Encode(formato, 90))
                {
                    return dados.ToArray();
                }
            }
        }
    }
}
