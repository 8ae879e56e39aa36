// Stand-in for Microcharts (0.7 API) CanvasExtensions: writes a caption (label over value).
using System.Collections.Generic;
using SkiaSharp;

namespace Microcharts
{
    public static class CanvasExtensions
    {
        /// <summary>
        /// Writes the label with the value under it, the pair centred vertically on point and
        /// aligned horizontally by horizontalAlignment. An empty text is skipped.
        /// </summary>
        public static void DrawCaptionLabels(this SKCanvas canvas, string label, SKColor labelColor, string value, SKColor valueColor, float textSize, SKPoint point, SKTextAlign horizontalAlignment)
        {
            var linhas = new List<(string Texto, SKColor Cor)>();

            if (!string.IsNullOrEmpty(label))
            {
                linhas.Add((label, labelColor));
            }

            if (!string.IsNullOrEmpty(value))
            {
                linhas.Add((value, valueColor));
            }

            var espaco = textSize * 0.2f;
            var y = point.Y - (linhas.Count * textSize + (linhas.Count - 1) * espaco) / 2;

            foreach (var linha in linhas)
            {
                using (var paint = new SKPaint { TextSize = textSize, TextAlign = horizontalAlignment, Color = linha.Cor, IsAntialias = true })
                {
                    // The baseline sits below the top of the line by the font's ascent.
                    canvas.DrawText(linha.Texto, point.X, y - paint.FontMetrics.Ascent, paint);
                }

                y += textSize + espaco;
            }
        }
    }
}
