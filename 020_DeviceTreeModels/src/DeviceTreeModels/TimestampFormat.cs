/*
 * Converts between the server's local-time text form and UTC DateTime values, using the invariant
 * culture and one fixed pattern in both directions.
 */
using System;
using System.Globalization;

namespace DeviceTreeModels
{
    public static class TimestampFormat
    {
        /// <summary>
        /// Throws FormatException unless the text matches the pattern exactly, including the
        /// two-digit 24-hour fields.
        /// </summary>
        public static DateTime ParseLocalTimestamp(string timestamp)
        {
            return DateTime.ParseExact(timestamp, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture,
                DateTimeStyles.AssumeLocal).ToUniversalTime();
        }

        public static string FormatLocalTimestamp(DateTime time)
        {
            return time.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }
    }
}
