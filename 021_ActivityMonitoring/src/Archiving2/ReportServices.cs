// For 021's scheduled report: the archive's event search and the system configuration under the
// names the report calls (as 051 names them), the work intervals of a day, the report file name.
global using ArchiveQueryService = Gardalor.Common.IArchiveService;
global using ArchiveQuery = Gardalor.Common.FindSpecialEventsRequest;
global using PluginSettingsBundle = PluginContracts.AnalystStoredSettings;
global using INamedEntity = Gardalor.Common.INamedEntity;
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor;
using Gardalor.Action_;
using Gardalor.Common;
using Gardalor.ScheduledReports;

namespace CommonTools.Logging { }

namespace Archiving2
{
    public static class ArchiveQueryServiceExtensions
    {
        /// <summary>The names of the archive's channels (the given one, or all).</summary>
        public static List<Gardalor.Archiving.RawChannelInfo> pNJ5KqWDa5a(this IArchiveService archive, Guid? channelId) => archive.GetChannelInfos(channelId);

        public static Gardalor.Archiving.FindSpecialEventsResult Lpx5b3xTBem(this IArchiveService archive, FindSpecialEventsRequest query) => archive.FindSpecialEvents(query);
    }

    /// <summary>A zone of a channel, as the report names it.</summary>
    public interface IZoneEntity
    {
        Guid ZoneId { get; }
    }

    public static class GuidListFilter
    {
        public static SelectedItemsStrict<Guid> TmrJBNycErW(List<Guid> ids) => SelectedItemsStrict<Guid>.CreateStrictSelective(ids);
    }

    /// <summary>
    /// A plug-in's settings for a channel from the system configuration: the channel's own part.
    /// </summary>
    public class PluginSettingsProvider
    {
        private readonly ISystemConfiguration _configuration;

        public PluginSettingsProvider(ISystemConfiguration configuration)
        {
            _configuration = configuration;
        }

        public PluginSettingsBundle GetFullPluginSettingsForChannel(Guid pluginId, Guid channelId) =>
            new PluginSettingsBundle { Settings = _configuration.GetFullPluginSettingsForChannel(pluginId, channelId).Second };
    }
}

namespace SdkServices
{
    /// <summary>
    /// The work intervals of a day, joined; the rest of the day is the non-work time.
    /// </summary>
    internal class IntervalMerger : TimeIntervalCollection
    {
        public IntervalMerger(IEnumerable<TimeInterval> intervals) : base(intervals)
        {
        }

        /// <summary>The parts of the day (on DateTime.MinValue's date) no work interval covers.</summary>
        public List<TimeInterval> GetReconstructed()
        {
            var gaps = new List<TimeInterval>();
            var from = DateTime.MinValue;
            foreach (var interval in Intervals)
            {
                var start = DateTime.MinValue.AddTicks(interval.TimeFrom.TimeOfDay.Ticks);
                if (start > from)
                    gaps.Add(new TimeInterval(from, start));
                var end = DateTime.MinValue.AddTicks(interval.TimeTo.TimeOfDay.Ticks);
                from = end > from ? end : interval.TimeTo.Date > interval.TimeFrom.Date ? DateTime.MinValue.AddDays(1) : from;
            }
            if (from < DateTime.MinValue.AddDays(1))
                gaps.Add(new TimeInterval(from, DateTime.MinValue.AddDays(1)));
            return gaps;
        }
    }

    internal static class ReportFileNamer
    {
        /// <summary>The report's file: the plug-in's name and the report period, local time.</summary>
        public static string GetFileName(IScheduledReportSettings settings, string name) =>
            $"{name} {settings.Period.StartTimeUtc.ToLocalTime():yyyy-MM-dd HH-mm} - {settings.Period.EndTimeUtc.ToLocalTime():yyyy-MM-dd HH-mm}.xlsx";
    }
}
