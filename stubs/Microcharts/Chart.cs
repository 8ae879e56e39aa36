// Stand-in for Microcharts (0.7 API) Chart: the base of every chart, drawn on a SkiaSharp canvas.
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

namespace Microcharts
{
    /// <summary>
    /// Base of the charts. Draw fills the background and hands the canvas to DrawContent.
    /// </summary>
    public abstract class Chart
    {
        public IEnumerable<Entry> Entries { get; set; } = new List<Entry>();

        public float LabelTextSize { get; set; } = 16;

        public SKColor BackgroundColor { get; set; } = SKColors.White;

        /// <summary>
        /// Inner spacing between the edges and the drawing.
        /// </summary>
        public float Margin { get; set; } = 20;

        public abstract void DrawContent(SKCanvas canvas, int width, int height);

        public void Draw(SKCanvas canvas, int width, int height)
        {
            canvas.Clear(BackgroundColor);
            DrawContent(canvas, width, height);
        }

        /// <summary>
        /// The entries as a list; an unset Entries gives an empty list.
        /// </summary>
        protected List<Entry> ObterEntradas()
        {
            return Entries?.ToList() ?? new List<Entry>();
        }
    }
}
