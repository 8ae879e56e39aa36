// Stand-in for Microcharts.Forms ChartView: a view that holds a Microcharts chart and paints it.
using SkiaSharp;
using Xamarin.Forms;

namespace Microcharts.Forms
{
    /// <summary>
    /// Holds a Chart; Desenhar paints it at a size. Setting Chart raises PropertyChanged, which is
    /// the cue to paint again.
    /// </summary>
    public class ChartView : View
    {
        public static readonly BindableProperty ChartProperty = BindableProperty.Create(nameof(Chart), typeof(Chart), typeof(ChartView));

        public Chart Chart
        {
            get { return (Chart)GetValue(ChartProperty); }
            set { SetValue(ChartProperty, value); }
        }

        /// <summary>
        /// Paints the chart at its current size (Width/Height, else WidthRequest/HeightRequest).
        /// Returns null when the view has no size yet.
        /// </summary>
        public SKBitmap Desenhar()
        {
            var largura = Width > 0 ? Width : WidthRequest;
            var altura = Height > 0 ? Height : HeightRequest;

            return largura > 0 && altura > 0 ? Desenhar((int)largura, (int)altura) : null;
        }

        /// <summary>
        /// Paints the chart into a new bitmap of the given size; without a chart the bitmap stays
        /// transparent.
        /// </summary>
        public SKBitmap Desenhar(int largura, int altura)
        {
            var bitmap = new SKBitmap(largura, altura);

            using (var canvas = new SKCanvas(bitmap))
            {
                canvas.Clear(SKColors.Transparent);
                Chart?.Draw(canvas, largura, altura);
            }

            return bitmap;
        }
    }
}
