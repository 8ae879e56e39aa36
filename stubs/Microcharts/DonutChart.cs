// Stand-in for Microcharts (0.7 API) DonutChart: a ring with one sector per entry.
using System;
using System.Linq;
using SkiaSharp;

namespace Microcharts
{
    /// <summary>
    /// One ring sector per entry, sized by |Value| over the sum, with the captions outside the ring.
    /// </summary>
    public class DonutChart : Chart
    {
        /// <summary>
        /// Radius of the hole as a fraction of the ring's radius (0 gives a pie).
        /// </summary>
        public float HoleRadius { get; set; } = 0.5f;

        public override void DrawContent(SKCanvas canvas, int width, int height)
        {
            var entradas = ObterEntradas();
            var soma = entradas.Sum(e => Math.Abs(e.Value));

            if (entradas.Count == 0 || soma <= 0)
            {
                return;
            }

            float cx = width / 2f;
            float cy = height / 2f;
            // Room is left around the ring for the captions.
            var raio = Math.Max(1, (Math.Min(width, height) - (2 * Margin)) / 2 - (2 * LabelTextSize));
            var raioMedio = raio * (1 + HoleRadius) / 2;
            var inicio = -90f;

            foreach (var entrada in entradas)
            {
                var varredura = 360 * Math.Abs(entrada.Value) / soma;

                using (var paint = new SKPaint { Style = SKPaintStyle.Stroke, StrokeWidth = raio * (1 - HoleRadius), Color = entrada.Color, IsAntialias = true })
                using (var path = new SKPath())
                {
                    path.AddArc(SKRect.Create(cx - raioMedio, cy - raioMedio, 2 * raioMedio, 2 * raioMedio), inicio, varredura);
                    canvas.DrawPath(path, paint);
                }

                var meio = (inicio + varredura / 2) * Math.PI / 180;
                var ponto = new SKPoint(cx + (float)Math.Cos(meio) * (raio + LabelTextSize), cy + (float)Math.Sin(meio) * (raio + LabelTextSize));
                var alinhamento = Math.Cos(meio) >= 0 ? SKTextAlign.Left : SKTextAlign.Right;
                canvas.DrawCaptionLabels(entrada.Label, entrada.TextColor, entrada.ValueLabel, entrada.TextColor, LabelTextSize, ponto, alinhamento);

                inicio += varredura;
            }
        }
    }
}
