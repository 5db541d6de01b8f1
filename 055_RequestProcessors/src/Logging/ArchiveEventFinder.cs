using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using ServerCore;
using System;

namespace Logging
{
    /// <summary>Searches the archive's events (the archive engine of the running server).</summary>
    public class ArchiveEventFinder
    {
        private readonly Func<ArchiveManager> archive;

        public ArchiveEventFinder(Func<ArchiveManager> archive)
        {
            this.archive = archive;
        }

        public int FindSpecialEvents(FindSpecialEventsOptions options, out List<IArchiveEvent> events)
        {
            return archive().FindSpecialEvents(options, out events);
        }

        public int FindEvents(FindSpecialEventsOptions options, out List<IArchiveEvent> events) => FindSpecialEvents(options, out events);

        /// <summary>The events found with the archive's first time (none: an empty result).</summary>
        public FindSpecialEventsResult FindSpecialEvents(SpecialEventsQuery query)
        {
            var manager = archive();
            if (manager.FindSpecialEvents(query, out var events) <= 0 || events == null)
                return new FindSpecialEventsResult();
            return new FindSpecialEventsResult(manager.GetArchiveCollection().GetMinTimeArchive(), events.ToArray());
        }
    }
}
