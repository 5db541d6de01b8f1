using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor;
using Gardalor.Analysis.TrackerNS;
using Gardalor.Archiving;
using Gardalor.NewArchive;
using Gardalor.RealTimeFrameProviding;
using Logging;

namespace Logging
{
    /// <summary>Archive look-ups the XML queries make.</summary>
    public static class RequestHelper
    {
        /// <summary>
        /// The channel's last people-counting event at or before the time (UTC), or null when the
        /// archive holds none.
        /// </summary>
        public static PeopleCountingEvent GetPeopleCounters(ArchiveEventFinder finder, Guid channelId, DateTime searchTimeUtc)
        {
            var options = new FindSpecialEventsOptions(SelectedItemsStrict<Guid>.CreateStrictSelective(new[] { channelId }),
                typeof(PeopleCountingEvent).GUID, SelectedItems<EventCategories>.CreateAll(), null, searchTimeUtc, false, 0, 1,
                null, ArchiveTypes.Main, null);
            if (finder.FindSpecialEvents(options, out List<IArchiveEvent> events) <= 0 || events == null)
                return null;
            return events.Select(e => e.RawEvent).OfType<PeopleCountingEvent>().FirstOrDefault();
        }
    }
}
