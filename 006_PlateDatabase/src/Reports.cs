using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;
using AutoVPRSPlugin.Core.Events;
using Gardalor.Archiving;
using Gardalor.ScheduledReports;
using Localization;
using TimeInterval = Gardalor.Action_.TimeInterval;

// What the worker's scheduled reports and auto-save call. Texts come from
// 008's language file (keys PlateDatabase.Texts.*), enum captions from the enums' own Description keys.
namespace PlateDatabase
{
    internal static class ReportTexts
    {
        public static string Text(string key) => LocalizationStore.GetInstance().GetString(key);

        /// <summary>
        /// An enum value's caption: its Description key localised, or its name.
        /// </summary>
        public static string EnumToString(this Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            var description = (DescriptionAttribute)field?.GetCustomAttributes(typeof(DescriptionAttribute), false).FirstOrDefault();
            return description == null ? value.ToString() : Text(description.Description);
        }

        /// <summary>
        /// The report's name: its content and its period.
        /// </summary>
        public static string ConstructReportName(this IScheduledReportSettings settings, string content) =>
            $"{content} {settings.Period.StartTimeUtc.ToLocalTime():g} - {settings.Period.EndTimeUtc.ToLocalTime():g}";
    }

    internal static class ColorPalette
    {
        public static string HeaderColor() => "#3d5a80";
        public static string TableBorderColor() => "#3d5a80";
        public static string CellBorderColor() => "#c0c0c0";
        public static string PrimaryRowColor() => "#ffffff";
        public static string AlternateRowColor() => "#eef2f7";
    }

    internal static class TableHeaders
    {
        public static class ColumnHeaders
        {
            public static string Date() => ReportTexts.Text("PlateDatabase.Texts.Report.Date");
            public static string Time() => ReportTexts.Text("PlateDatabase.Texts.Report.Time");
        }
    }

    internal static class ReportResources
    {
        public static class ReportFooterText
        {
            public static string GetText() => ReportTexts.Text("PlateDatabase.Texts.Report.Footer");
        }
    }

    /// <summary>
    /// The report's time-of-day intervals merged where they overlap; none set means the whole day.
    /// </summary>
    internal class TimeIntervalsMerger
    {
        private readonly List<TimeInterval> intervals;

        public TimeIntervalsMerger(List<TimeInterval> intervals)
        {
            this.intervals = intervals ?? new List<TimeInterval>();
        }

        public List<TimeInterval> Merge()
        {
            if (intervals.Count == 0)
                return new List<TimeInterval> { new TimeInterval(DateTime.MinValue, DateTime.MinValue.AddDays(1)) };
            var merged = new List<TimeInterval>();
            foreach (var interval in intervals.OrderBy(i => i.TimeFrom))
            {
                var last = merged.LastOrDefault();
                if (last != null && interval.TimeFrom <= last.TimeTo)
                    merged[merged.Count - 1] = new TimeInterval(last.TimeFrom, interval.TimeTo > last.TimeTo ? interval.TimeTo : last.TimeTo);
                else
                    merged.Add(interval);
            }
            return merged;
        }
    }

    /// <summary>
    /// The report forms the plate worker makes: an HTML table, CSV, Excel.
    /// </summary>
    internal class ReportCapability : IScheduledReportCapability
    {
        public IEnumerable<ScheduledReportType> AvailableReportTypes => new[] { ScheduledReportType.Table, ScheduledReportType.Csv, ScheduledReportType.Xlsx };
    }
}

namespace Replication
{
    /// <summary>
    /// Report titles and headers.
    /// </summary>
    internal static class ReportFormatter
    {
        public static string GetTitle(IScheduledReportSettings settings, CultureInfo culture) =>
            PlateDatabase.ReportTexts.ConstructReportName(settings, PlateDatabase.ReportTexts.Text("PlateDatabase.Texts.Report.Title"));

        public static string GetChannelName(Guid channelId, Framework.ChannelInfoSource source) =>
            source?.GetChannels(channelId)?.FirstOrDefault(c => c.Id == channelId)?.Name ?? channelId.ToString();

        public static string CreateHeader(IScheduledReportSettings settings, CultureInfo culture, Framework.ChannelInfoSource source, Guid channelId) =>
            GetTitle(settings, culture) + "; " + GetChannelName(channelId, source);

        /// <summary>
        /// The e-mail body of the report: its title, and the hint that the tables follow.
        /// </summary>
        public static string CreateHtml(IScheduledReportSettings settings, string hint) =>
            "<font face=\"Open Sans\"><b>" + WebUtility.HtmlEncode(GetTitle(settings, CultureInfo.CurrentUICulture)) + "</b><p>" +
            WebUtility.HtmlEncode(hint) + "</font>";
    }

    /// <summary>
    /// A folder name made of a channel name: characters a file name cannot hold become '_'.
    /// </summary>
    internal static class FolderNames
    {
        public static string FromChannelName(string name)
        {
            var invalid = Path.GetInvalidFileNameChars();
            return new string((name ?? string.Empty).Select(c => invalid.Contains(c) ? '_' : c).ToArray());
        }
    }

    /// <summary>
    /// Saves an archive frame as a JPEG file.
    /// </summary>
    internal static class FrameJpegWriter
    {
        public static void Save(Framework.TimedFrame frame, string path)
        {
            using (var bitmap = new Bitmap(frame.Width, frame.Height, PixelFormat.Format24bppRgb))
            {
                var data = bitmap.LockBits(new Rectangle(0, 0, frame.Width, frame.Height), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
                for (var row = 0; row < frame.Height; row++)
                    Marshal.Copy(frame.Data, row * frame.Stride, data.Scan0 + row * data.Stride, Math.Min(frame.Stride, data.Stride));
                bitmap.UnlockBits(data);
                bitmap.Save(path, ImageFormat.Jpeg);
            }
        }
    }
}

namespace Framework
{
    /// <summary>
    /// A frame read from the archive: size, pixels (24-bit rows, stride bytes apart), time and pixel format.
    /// </summary>
    internal class TimedFrame
    {
        public TimedFrame(int width, int height, byte[] data, DateTime time, int stride, int pixelFormat)
        {
            Width = width;
            Height = height;
            Data = data;
            Time = time;
            Stride = stride;
            PixelFormat = pixelFormat;
        }

        public int Width { get; }
        public int Height { get; }
        public byte[] Data { get; }
        public DateTime Time { get; }
        public int Stride { get; }
        public int PixelFormat { get; }
    }

    /// <summary>
    /// The priority of the worker's background writers.
    /// </summary>
    internal static class WriterThreadPriority
    {
        public static ThreadPriority Get() => ThreadPriority.BelowNormal;
    }

    /// <summary>
    /// An enum value's caption from a table of captions by value name; the name when the table has none.
    /// </summary>
    internal static class EnumFormatter
    {
        public static object Format(Type enumType, object value, IDictionary<string, string> captions)
        {
            var name = Enum.GetName(enumType, value) ?? Convert.ToString(value, CultureInfo.InvariantCulture);
            return captions != null && captions.TryGetValue(name, out var caption) ? caption : name;
        }
    }

    public partial class ChannelInfoSource
    {
        public List<RawChannelInfo> GetChannels() => GetChannels(null);

        /// <summary>
        /// The archive frame of the channel nearest the time (false when there is none).
        /// </summary>
        public bool VGk5KTpTGH4(Guid channelId, DateTime time, out int width, out int height, out int pixelFormat, out int stride,
            out byte[] data, out DateTime? frameTime, ArchiveFrameSearchDirection direction)
        {
            return archive.TryGetFrame(channelId, time, out width, out height, out pixelFormat, out stride, out data, out frameTime, direction);
        }
    }
}

namespace AppEnvironment
{
    /// <summary>
    /// Direction captions: Names for the HTML report (localised), Values for the CSV (the direction's name).
    /// </summary>
    internal static class DirectionTranslations
    {
        public static IDictionary<string, string> Names =>
            Enum.GetValues(typeof(Directions)).Cast<Directions>().ToDictionary(d => d.ToString(), d => PlateDatabase.ReportTexts.EnumToString(d));

        public static IDictionary<string, string> Values =>
            Enum.GetNames(typeof(Directions)).ToDictionary(n => n, n => n);
    }
}
