/*
 * A Json.NET date converter with a fixed format, in which T and Z are literal characters and .fff
 * gives exactly three millisecond digits.
 */
using Newtonsoft.Json.Converters;

namespace SmartAssistantHandlers
{
    internal class CustomIsoDateTimeConverter : IsoDateTimeConverter
    {
        public CustomIsoDateTimeConverter()
        {
            DateTimeFormat = "yyyy-MM-ddTHH:mm:ss.fffZ";
        }
    }
}
