/*
 * Json.NET date converter that writes and parses dates as second-precision text, with no offset.
 */
using Newtonsoft.Json.Converters;

namespace TorsaFen.Meta.Controls
{
    public class CustomDateTimeConverter : IsoDateTimeConverter
    {
        public CustomDateTimeConverter()
        {
            this.DateTimeFormat = "yyyy-MM-ddTHH:mm:ss";
        }
    }
}
