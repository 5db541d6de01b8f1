using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading.Tasks;
using Gardalor.Action_;
using Gardalor.Archiving;
using Gardalor.Common;
using Gardalor.ScheduledReports;
using Localization;

namespace PeopleCountingPlugin
{
    /// <summary>
    /// The kinds of scheduled report the people counter makes, by their titles.
    /// </summary>
    internal static class ScheduleOptions
    {
        public const string PeopleCounting = "Plugins.PeopleCounting.ReportTitle";

        public static string GetReportTitle() => Text(PeopleCounting);

        internal static string Text(string key) => LocalizationStore.Instance().GetString(key);
    }

    /// <summary>
    /// Colours of the report's HTML table.
    /// </summary>
    internal static class HtmlColors
    {
        public static string GetHeaderBackground() => "#4a6fa5";
        public static string GetCellBorder() => "#c8d3e3";
        public static string GetTableBorder() => "#4a6fa5";
        public static string GetLightGray() => "#f2f2f2";
        public static string GetWhite() => "#ffffff";
    }

    /// <summary>
    /// The report's captions, from 008.
    /// </summary>
    internal static class ReportLabels
    {
        public static readonly string tRspTimesByHourSummary3 = ScheduleOptions.Text("Plugins.PeopleCounting.ReportTotal");

        public static string GetStartCaption() => ScheduleOptions.Text("Plugins.PeopleCounting.ReportStart");
        public static string GetEndCaption() => ScheduleOptions.Text("Plugins.PeopleCounting.ReportEnd");
        public static string GetTotalCaption() => ScheduleOptions.Text("Plugins.PeopleCounting.ReportTotal");
        public static string GetEnteredLabel() => ScheduleOptions.Text("Plugins.PeopleCounting.CsvIn");
        public static string GetExitedLabel() => ScheduleOptions.Text("Plugins.PeopleCounting.CsvOut");
    }

    internal static class HtmlLabels
    {
        public static readonly string mDirIn = ScheduleOptions.Text("Plugins.PeopleCounting.CsvIn");
        public static readonly string mDirOut = ScheduleOptions.Text("Plugins.PeopleCounting.CsvOut");

        public static string GetDateCaption() => ScheduleOptions.Text("Plugins.PeopleCounting.ReportDate");
        public static string GetInCaption() => mDirIn;
        public static string GetOutCaption() => mDirOut;
    }

    internal static class ReportResources
    {
        public static readonly string tColumnHeaderObject = ScheduleOptions.Text("Plugins.PeopleCounting.ReportChannel");
    }

    internal static class DateFormatLabels
    {
        /// <summary>
        /// What follows the hour on the chart's axis ("h" in English).
        /// </summary>
        public static string GetHourSuffix() => ScheduleOptions.Text("Plugins.PeopleCounting.HourSuffix");
    }

    /// <summary>
    /// The language the report is written in.
    /// </summary>
    internal sealed class LocalizationContext
    {
        private static readonly LocalizationContext Instance = new LocalizationContext();

        public static LocalizationContext GetInstance() => Instance;

        public CultureInfo GetCulture() => CultureInfo.CurrentUICulture;
    }

    internal static class ArchiveServiceChannels
    {
        /// <summary>
        /// The archive's channels (one when an id is given).
        /// </summary>
        public static List<RawChannelInfo> GetChannels(this IArchiveService archive, Guid? channelId) => archive.GetChannelInfos(channelId);
    }

    internal static class SelectedItemsHelper
    {
        public static Gardalor.SelectedItemsStrict<Guid> Create(List<Guid> items) => Gardalor.SelectedItemsStrict<Guid>.CreateStrictSelective(items);
    }
}

namespace PeopleCountingPlugin.ReportFormatting
{
    internal static class ReportTextHelper
    {
        /// <summary>
        /// The report's title and its period, e.g. "People counting 05.03.2026 10:00 - 06.03.2026 10:00".
        /// </summary>
        public static string GetTitle(IScheduledReportSettings settings, string option) =>
            FormatReportTitle(settings, ScheduleOptions.Text(option));

        public static string FormatReportTitle(IScheduledReportSettings settings, string title) =>
            $"{title} {settings.Period.StartTimeUtc.ToLocalTime():g} - {settings.Period.EndTimeUtc.ToLocalTime():g}";

        public static string GetSubtitle(IScheduledReportSettings settings, string option, IArchiveService archive, Guid channelId) =>
            $"{GetTitle(settings, option)}; {GetChannelName(channelId, archive)}";

        public static string GetChannelName(Guid channelId, IArchiveService archive) =>
            archive?.GetChannelInfos(channelId).FirstOrDefault(c => c.Id == channelId)?.Name ?? "";
    }

    /// <summary>
    /// The report's time-of-day intervals on the first day of the calendar (the whole day when none is set).
    /// </summary>
    internal sealed class PeopleCountingReportSettings
    {
        private readonly List<TimeInterval> _intervals;

        public PeopleCountingReportSettings(List<TimeInterval> intervals)
        {
            _intervals = intervals ?? new List<TimeInterval>();
        }

        public List<TimeInterval> GetIntervals()
        {
            if (_intervals.Count == 0)
                return new List<TimeInterval> { new TimeInterval(DateTime.MinValue, DateTime.MinValue.AddDays(1)) };
            return _intervals.Select(i => i.GetNormalizedInterval()).ToList();
        }
    }

    internal static class ArchiveSearch
    {
        public static Task<FindSpecialEventsResult> FindSpecialEvents(IArchiveService archive, FindSpecialEventsRequest request) =>
            Task.Run(() => archive.FindSpecialEvents(request));
    }

    /// <summary>
    /// A chart as a PNG picture.
    /// </summary>
    internal sealed class ChartImage
    {
        private readonly byte[] _png;
        private readonly int _width;
        private readonly int _height;

        public ChartImage(byte[] png, int width, int height)
        {
            _png = png;
            _width = width;
            _height = height;
        }

        public byte[] GetDataAsBytes() => _png;
        public int GetWidth() => _width;
        public int GetHeight() => _height;
    }

    internal static class ChartPlotter
    {
        /// <summary>
        /// The chart drawn as a PNG; the time, when given, is written in its corner.
        /// </summary>
        public static ChartImage CreateBitmapImage(Bitmap chart, DateTime time)
        {
            using (chart)
            using (var stream = new MemoryStream())
            {
                if (time != DateTime.MinValue)
                    using (var g = Graphics.FromImage(chart))
                        g.DrawString(time.ToString("g"), SystemFonts.DefaultFont, Brushes.Gray, 2, chart.Height - 16);
                chart.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                return new ChartImage(stream.ToArray(), chart.Width, chart.Height);
            }
        }
    }

    /// <summary>
    /// Binds a type name with the first binder that knows it.
    /// </summary>
    internal sealed class CompositeSerializationBinder : SerializationBinder
    {
        private readonly List<SerializationBinder> _binders;

        public CompositeSerializationBinder(List<SerializationBinder> binders)
        {
            _binders = binders;
        }

        public override Type BindToType(string assemblyName, string typeName) =>
            _binders.Select(b => b.BindToType(assemblyName, typeName)).FirstOrDefault(t => t != null);
    }

    internal static class BinaryFormatHelper
    {
        /// <summary>
        /// Old settings written by the binary formatter; the binder maps renamed types, other names bind as written.
        /// </summary>
        public static object Deserialize(byte[] data, SerializationBinder binder)
        {
            using (var stream = new MemoryStream(data))
                return new BinaryFormatter { Binder = binder }.Deserialize(stream);
        }
    }
}
