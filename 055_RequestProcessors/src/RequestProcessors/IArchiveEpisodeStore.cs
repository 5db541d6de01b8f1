/*
 * Stores archive episodes using a buffer allocator: it creates a query for a channel with optional
 * priority and limit, finds an episode as an RTSP source, and saves a query's track channels into
 * a record source.
 */
using System;
using Logging;

namespace RequestProcessors
{
    internal interface IArchiveEpisodeStore : IDisposable
    {
        IArchiveQuery CreateEpisode(BufferAllocator allocator, RequestParameters parameters, System.Guid channelId, uint? priority, ushort? limit);
        RtspSource FindEpisode(BufferAllocator allocator, RequestParameters parameters, System.Guid channelId);
        IRecordSource SaveEpisodes(IArchiveQuery query, System.Collections.ObjectModel.ReadOnlyCollection<TrackChannels> tracks, BufferAllocator allocator);
    }
}
