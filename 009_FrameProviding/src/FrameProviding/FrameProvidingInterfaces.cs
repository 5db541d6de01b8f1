/*
 * Contracts for fetching typed events within a time window and for reading the key, event id and
 * name of a referenced external object.
 */
using System;
using System.Threading.Tasks;
using System.Threading;
using System.Collections.Generic;

namespace FrameProviding
{
    public interface IEventFetcher<TEvent> where TEvent : IEventDto
    {
        Task<List<TEvent>> FetchEventsAsync(DateTime startTime, DateTime endTime, CancellationToken cancellationToken);
    }
    public interface IObjectReference
    {
        string GetKey();
        string GetEventId();
        string GetName();
    }
}
