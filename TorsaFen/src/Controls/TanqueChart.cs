/*
 * A Microcharts chart drawn as a ring gauge. A light grey full circle forms the track, and over it
 * an arc in the first entry's color has a length equal to that entry's value read as a percentage.
 * The value and a percent sign are written in the centre. Only the first entry is drawn; the entry
 * count matters only to the line width when LineSize is negative.
 */
using System;
using System.Linq;
using Microcharts;
using SkiaSharp;

namespace TorsaFen.Meta.Controls
{
    public class TanqueChart : Microcharts.Chart
    {
        /// <summary>
        /// Stroke width of the ring; a negative value makes DrawContent derive it from the view
        /// size.
        /// </summary>
        public float LineSize { get; set; } = 60;
        /// <summary>
        /// Start of the arc in degrees; Skia measures clockwise from the right, so -90 is the top.
        /// </summary>
        public float StartAngle { get; set; } = -90;

        public TanqueChart()
        {
            BackgroundColor = SKColor.Parse("#FFFFFF");
        }

        public override void DrawContent(SKCanvas canvas, int width, int height)
        {
            var minSpace = (Math.Min(width, height) - (2.0F * Margin)) / 3;

            int cx = width / 2;
            int cy = height / 2;
            // Example of the derived width: width 300, height 400, Margin 20 and one entry give
            // minSpace (300 - 40) / 3 ≈ 86.7 and lineSize 86.7 / 4 ≈ 21.7, so the radius is about
            // 86.7. With the default of 60, the radius is 240 whatever the view size.
            var lineSize = LineSize < 0 ? minSpace / ((Entries.Count() + 1) * 2) : LineSize;
            var radius = lineSize * 4F;
            var entradaGrafico = Entries.FirstOrDefault();
            // With no entry yet (data not loaded) only the background is drawn.
            if (entradaGrafico == null) return;
            DrawChart(canvas, entradaGrafico, radius, cx, cy, lineSize);
            DrawCaption(canvas, cx, cy, radius);

        }

        public void DrawChart(SKCanvas canvas, Entry entry, float radius, int cx, int cy, float strokeWidth)
        {
            using (SKPaint paint = new SKPaint()
            {
                Style = SKPaintStyle.Stroke,
                StrokeWidth = strokeWidth,
                StrokeCap = SKStrokeCap.Round,
                Color = SKColor.Parse("#e9e9e9"),
                IsAntialias = true
            })
            using (SKPath path = new SKPath())
            {
                var sweepAngle = 360;
                var rect = SKRect.Create(cx - radius, cy - radius, 2 * radius, 2 * radius);
                path.AddArc(rect, StartAngle, sweepAngle);
                canvas.DrawPath(path, paint);

            }
            using (SKPaint paint = new SKPaint()
            {
                Style = SKPaintStyle.Stroke,
                StrokeWidth = strokeWidth,
                StrokeCap = SKStrokeCap.Round,
                Color = entry.Color,
                IsAntialias = true
            })
            using (SKPath path = new SKPath())
            {
                // A value of 75 sweeps 270°; the sign is dropped, so -75 draws the same arc.
                var sweepAngle = 360 * Math.Abs(entry.Value) / 100;
                var rect = SKRect.Create(cx - radius, cy - radius, 2 * radius, 2 * radius);
                path.AddArc(rect, StartAngle, sweepAngle);
                canvas.DrawPath(path, paint);

            }
        }

        void DrawCaption(SKCanvas canvas, int cx, int cy, float radius)
        {
            // Replaces any LabelTextSize set by the caller on every draw.
            LabelTextSize = 60;
            string value = Entries.FirstOrDefault().Value.ToString();

            canvas.DrawCaptionLabels(string.Empty, SKColor.Empty, value + "%", SKColors.Black,
                                     LabelTextSize, new SKPoint(cx, cy), SKTextAlign.Center);
        }
    }

}
