// Stand-in for Microcharts (0.7 API) PointChart: one point per entry, placed by value.
using System;
using System.Linq;
using SkiaSharp;

namespace Microcharts
{
    public enum PointMode
    {
        None,
        Circle,
        Square,
    }

    /// <summary>
    /// One point per entry, spread across the width and placed by Value between the lowest value
    /// (or zero) and the highest (or zero); Label is written below the chart and ValueLabel above
    /// the point. An entry whose Value is NaN is not drawn.
    /// </summary>
    public class PointChart : Chart
    {
        public PointMode PointMode { get; set; } = PointMode.Circle;

        public float PointSize { get; set; } = 14;

        public override void DrawContent(SKCanvas canvas, int width, int height)
        {
            var entradas = ObterEntradas();
            var valores = entradas.Select(e => e.Value).Where(v => !float.IsNaN(v)).ToList();

            if (valores.Count == 0)
            {
                return;
            }

            var minimo = Math.Min(0, valores.Min());
            var maximo = Math.Max(0, valores.Max());
            var faixa = maximo > minimo ? maximo - minimo : 1;
            var topo = Margin + LabelTextSize + PointSize;
            var rodape = Margin + LabelTextSize + PointSize;
            var altura = Math.Max(0, height - topo - rodape);
            var largura = (width - (2 * Margin)) / entradas.Count;

            for (int i = 0; i < entradas.Count; i++)
            {
                var entrada = entradas[i];
                var x = Margin + largura * (i + 0.5f);

                using (var texto = new SKPaint { TextSize = LabelTextSize, TextAlign = SKTextAlign.Center, Color = entrada.TextColor, IsAntialias = true })
                {
                    if (!string.IsNullOrEmpty(entrada.Label))
                    {
                        canvas.DrawText(entrada.Label, x, height - Margin, texto);
                    }

                    if (float.IsNaN(entrada.Value))
                    {
                        continue;
                    }

                    var y = topo + (maximo - entrada.Value) / faixa * altura;

                    if (!string.IsNullOrEmpty(entrada.ValueLabel))
                    {
                        canvas.DrawText(entrada.ValueLabel, x, y - PointSize, texto);
                    }

                    using (var ponto = new SKPaint { Style = SKPaintStyle.Fill, Color = entrada.Color, IsAntialias = true })
                    {
                        if (PointMode == PointMode.Circle)
                        {
                            canvas.DrawCircle(x, y, PointSize / 2, ponto);
                        }
                        else if (PointMode == PointMode.Square)
                        {
                            canvas.DrawRect(SKRect.Create(x - PointSize / 2, y - PointSize / 2, PointSize, PointSize), ponto);
                        }
                    }
                }
            }
        }
    }
}
