// Stand-in for Microcharts (0.7 API) Entry: one value of a chart, with its colour and captions.
using SkiaSharp;

namespace Microcharts
{
    /// <summary>
    /// One value of a chart. Label and ValueLabel are the captions drawn beside it.
    /// </summary>
    public class Entry
    {
        public Entry(float value)
        {
            Value = value;
        }

        public float Value { get; }

        public string Label { get; set; }

        public string ValueLabel { get; set; }

        public SKColor Color { get; set; } = SKColors.Black;

        public SKColor TextColor { get; set; } = SKColors.Gray;
    }
}
