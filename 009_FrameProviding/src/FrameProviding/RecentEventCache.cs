/*
 * Holds recently seen events, unique by event id, and a prune time that EventSyncService uses as
 * the start of its next fetch window. The prune time starts 5 seconds before the construction-time
 * clock reading. AddEvents appends ids not yet present and drops events more than 2 seconds older
 * than the newest one. It then sets the prune time to half a second before the newest event, plus
 * 1 ms.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FrameProviding
{
    public class RecentEventCache<TEvent> where TEvent : IEventDto
    {
        private readonly List<TEvent> _events = new List<TEvent>();

        private DateTime _lastPruneTime;

        public RecentEventCache(ITimeSource dateTimeProvider)
        {
            SetLastPruneTime(dateTimeProvider.GetTimestamp() - TimeSpan.FromSeconds(5));
        }

        #region Public

        public DateTime GetLastPruneTime()
        {
            return _lastPruneTime;
        }

        public List<TEvent> GetEvents()
        {
            // Returns the live list rather than a copy, so changes made by callers affect the
            // cache.
            return _events;
        }
        
        public bool ContainsEvent(TEvent candidate)
        {
            // Each check scans the whole list, so its cost grows with the cache size.
            return GetEvents().Any(previousEventDto => previousEventDto.GetEventId() == candidate.GetEventId());
        }

        public void AddEvents(List<TEvent> events)
        {
            if (!events.Any())
            {
                return;
            }

            foreach (var eventDto in events)
            {
                if (!GetEvents().Any(previousEventDto => previousEventDto.GetEventId() == eventDto.GetEventId()))
                {
                    GetEvents().Add(eventDto);
                }
            }

            var latestEventDto =
                GetEvents().OrderByDescending(eventDto => eventDto.GetTimestamp()).FirstOrDefault();

            if (latestEventDto != null)
            {
                // If the newest event is at t=10 s, events before t=8 s are removed and the prune
                // time becomes t=9.5 s, then 9.501 s.
                var saveStartTime = latestEventDto.GetTimestamp() - TimeSpan.FromSeconds(2);
                foreach (var eventDto in GetEvents().Where(eventDto => eventDto.GetTimestamp() < saveStartTime).ToList())
                {
                    GetEvents().Remove(eventDto);
                }

                SetLastPruneTime(latestEventDto.GetTimestamp() - TimeSpan.FromSeconds(0.5));
            }

            // The extra millisecond is added on every non-empty call. The early return for an
            // empty list leaves the prune time unchanged.
            SetLastPruneTime(GetLastPruneTime().AddMilliseconds(1));
        }

        #endregion

        #region Private

        private void SetLastPruneTime(DateTime value)
        {
            _lastPruneTime = value;
        }

        #endregion
    }
}
