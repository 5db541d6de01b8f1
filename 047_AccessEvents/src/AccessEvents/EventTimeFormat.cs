using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Globalization;

namespace AccessEvents
{
    /// <summary>
    /// Вспомогательные методы.
    /// </summary>
    public static class EventTimeFormat
    {
        /// <summary>
        /// Преобразует дату и время в соответстии с локальными настройками.
        /// </summary>
        /// <param name="value">Строковая дата.</param>
        public static DateTime ParseEventTime(string value)
        {
            // Parses only the exact pattern "yyyy-MM-dd HH:mm:ss" with the invariant culture; any
            // other shape throws FormatException. AssumeLocal marks the result as local machine
            // time, so "2024-01-02 10:00:00" becomes 10:00 local.
            return DateTime.ParseExact(value, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture,
                DateTimeStyles.AssumeLocal);
        }

        /// <summary>
        /// Преобразует дату и время в соответстии с locale = universal.
        /// </summary>
        /// <param name="value">Строковая дата.</param>
        public static DateTime ParseEventTimeUtc(string value)
        {
            // Converts the local reading using the machine's own time zone, so a UTC+3 host turns
            // 10:00 into 07:00 UTC.
            return EventTimeFormat.ParseEventTime(value).ToUniversalTime();
        }

        /// <summary>
        /// Возвращает дату и время в формате yyyy-MM-dd HH:mm:ss.
        /// </summary>
        /// <param name="value">Дата и время.</param>
        /// <returns>Строковое значение.</returns>
        public static string FormatEventTime(DateTime value)
        {
            // Produces the same pattern ParseEventTime accepts, so formatted values parse back to
            // the same second.
            return value.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }
    }
}
