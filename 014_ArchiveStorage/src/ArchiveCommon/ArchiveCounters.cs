using System;
using System.Collections.Concurrent;
using Gardalor.NewArchive;

namespace ArchiveCommon
{
    /// <summary>
    /// Errors of saving, per channel stream and thinning layer.
    /// </summary>
    public class ArchiveCounters
    {
        private readonly ConcurrentDictionary<Tuple<Guid, MediaTypes, int>, int> channelErrors = new ConcurrentDictionary<Tuple<Guid, MediaTypes, int>, int>();

        public void RegisterChannelError(Guid channelId, MediaTypes mediaType, int layer)
        {
            channelErrors.AddOrUpdate(Tuple.Create(channelId, mediaType, layer), 1, (key, count) => count + 1);
        }

        public int GetChannelErrors(Guid channelId, MediaTypes mediaType, int layer)
        {
            return channelErrors.TryGetValue(Tuple.Create(channelId, mediaType, layer), out int count) ? count : 0;
        }
    }
}
