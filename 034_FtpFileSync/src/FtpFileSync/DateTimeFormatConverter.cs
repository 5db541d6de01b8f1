/*
 * Makes Json.NET read and write dates as year-month-day, 24-hour time and milliseconds.
 */
using Newtonsoft.Json.Converters;

namespace FtpFileSync
{
    internal class DateTimeFormatConverter : IsoDateTimeConverter
    {
        public DateTimeFormatConverter()
        {
            DateTimeFormat = "yyyy-MM-dd HH:mm:ss.fff";
        }
    }
}
