/*
 * Fetches events and returns only those whose event ids are not already in the shared
 * RecentEventCache, then adds them to it. The query window starts at the cache's last prune time
 * and ends one day after the current time source reading. Events dated ahead of the clock are
 * therefore still fetched. Overlap with earlier windows is removed by comparing event ids.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using FrameProviding;

namespace FrameProviding
{
    public class EventSyncService<TEvent> where TEvent : IEventDto
    {
        private readonly IEventFetcher<TEvent> _eventFetcher;
        private readonly RecentEventCache<TEvent> _eventCache;
        private readonly ITimeSource _timeSource;

        public EventSyncService(IEventFetcher<TEvent> notificationsProvider,
            RecentEventCache<TEvent> notificationTracker, ITimeSource dateTimeProvider)
        {
            _eventFetcher = notificationsProvider;
            _eventCache = notificationTracker;
            _timeSource = dateTimeProvider;
        }

        public async Task<List<TEvent>> FetchNewEventsAsync(CancellationToken cancellationToken)
        {
            var startTime = _eventCache.GetLastPruneTime();
            var endTime = _timeSource.GetTimestamp() + TimeSpan.FromDays(1);
            var notifications = await _eventFetcher.FetchEventsAsync(startTime, endTime, cancellationToken);

            var newUnprocessedNotifications = new List<TEvent>();
            foreach (var notification in notifications)
            {
                if (!_eventCache.ContainsEvent(notification))
                {
                    newUnprocessedNotifications.Add(notification);
                }
            }
            
            // Adding the new events moves the cache's prune time, which becomes the next call's
            // start time.
            _eventCache.AddEvents(newUnprocessedNotifications);
            return newUnprocessedNotifications;
        }
    }
}
