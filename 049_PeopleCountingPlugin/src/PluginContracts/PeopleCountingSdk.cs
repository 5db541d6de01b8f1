using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Gardalor.Common;
using Gardalor.RealTimeFrameProviding;

namespace PluginContracts
{
    /// <summary>
    /// Marks the plug-in's events and DTOs for the server (saved and sent to clients).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    internal class PIvZFiJVCxbvBblq5HLdAttribute : Attribute
    {
    }
}

namespace Gardalor.Analysis.TrackerNS
{
    /// <summary>
    /// A counting zone: the channels whose counters add to it and the most people it may hold.
    /// </summary>
    [Serializable]
    [SerializationMarker]
    public class PeopleCountingZone
    {
        public Guid ZoneId;
        public string ZoneName;
        public long MaxCount;
        public List<Guid> AttachedChannels = new List<Guid>();

        public PeopleCountingZone()
        {
        }

        public PeopleCountingZone(PeopleCountingZone other)
        {
            ZoneId = other.ZoneId;
            ZoneName = other.ZoneName;
            MaxCount = other.MaxCount;
            AttachedChannels = new List<Guid>(other.AttachedChannels);
        }
    }
}

namespace PeopleCounting.Common
{
    /// <summary>
    /// The people counter's answer to a selection made on the client (the zone or line chosen).
    /// </summary>
    [Serializable]
    [SerializationMarker]
    [Guid("6E3B4C52-90D4-4C1B-9A4E-5B0E1C2F7A10")]
    public class PcSelectionResultEvent : RawEvent
    {
        public Guid SelectedId;
    }
}

namespace PluginContracts
{
    /// <summary>
    /// The host's reader of the plug-ins' view of the configuration: a channel by id (null when unknown).
    /// </summary>
    public interface IPluginsConfigReader
    {
        Gardalor.Common.INamedEntity FindChannel(Guid channelId);
    }
}

namespace PluginContracts
{
    /// <summary>
    /// Thrown by an event converter handed an event of a type it does not convert.
    /// </summary>
    public class UnsupportedEventTypeException : ArgumentException
    {
        public UnsupportedEventTypeException()
            : base("The converter does not convert events of this type.")
        {
        }
    }
}

namespace PeopleCountingPlugin.ReportFormatting
{
    /// <summary>
    /// The report's aggregation period as the report period kinds: under an hour counts in minutes,
    /// under a day in hours, else in days.
    /// </summary>
    internal static class PeriodTypeConverter
    {
        public static CommonTools.ScheduledReports.PeriodType ToPeriodType(TimeSpan period)
        {
            if (period < TimeSpan.FromHours(1))
                return CommonTools.ScheduledReports.PeriodType.Minute;
            return period < TimeSpan.FromDays(1) ? CommonTools.ScheduledReports.PeriodType.Hour : CommonTools.ScheduledReports.PeriodType.Day;
        }
    }
}
