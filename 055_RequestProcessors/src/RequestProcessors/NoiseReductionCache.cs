/*
 * Records, per stream key, which camera ids were active on that stream and when, with every read
 * and write under one lock. RecordActivity creates or refreshes an entry stamped with the current
 * UTC time, and RemoveStaleClients prunes cameras older than a cutoff and reports streams left
 * without cameras. Those emptied streams stay in the map until Clear removes them. StreamKey
 * compares by channel id and stream type, so separately built keys find the same entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor;
using CommonTools;

namespace RequestProcessors
{
    public class StreamActivityRegistry
    {
        private readonly object lock_object = new object();
        /// <summary>
        /// Stream key to (camera id to last UTC activity time); an inner dictionary can be empty
        /// after pruning or RemoveClient.
        /// </summary>
        private readonly Dictionary<StreamKey, Dictionary<Guid, DateTime>> cache = new Dictionary<StreamKey, Dictionary<Guid, DateTime>>();

        public void RecordActivity(StreamKey key, Guid cameraId)
        {
            lock (lock_object)
            {
                var now = DateTime.UtcNow;
                if (!cache.ContainsKey(key))
                {
                    cache.Add(key, new Dictionary<Guid, DateTime>());
                }

                if (!cache[key].ContainsKey(cameraId))
                {
                    cache[key].Add(cameraId, now);
                }

                // Refreshes the time for a camera already present; for a camera just added this
                // repeats the same value.
                cache[key][cameraId] = now;
            }
        }

        public void RemoveClient(StreamKey key, Guid cameraId)
        {
            lock (lock_object)
            {
                if (!cache.ContainsKey(key))
                {
                    return;
                }

                if (!cache[key].ContainsKey(cameraId))
                {
                    return;
                }

                cache[key].Remove(cameraId);
            }
        }

        public void RemoveStream(StreamKey key)
        {
            lock (lock_object)
            {
                if (!cache.ContainsKey(key))
                {
                    return;
                }

                cache.Remove(key);
            }
        }

        public bool HasClients(StreamKey key)
        {
            lock (lock_object)
            {
                if (!cache.ContainsKey(key))
                {
                    return false;
                }
                // A stream whose cameras were all removed still has an entry here but reports no
                // clients.
                return cache[key].Count > 0;
            }
        }

        /// <summary>
        /// The comparison is strict: with cutoff 10:00:05, a camera last seen at 10:00:05 stays and
        /// one seen at 10:00:04 is removed. Returned keys include streams that were already empty
        /// before this call, and none are removed from the map here.
        /// </summary>
        public List<StreamKey> RemoveStaleClients(DateTime lessThen)
        {
            lock (lock_object)
            {
                var toClear = new List<StreamKey>();

                foreach (var key in cache.Keys)
                {
                    var values = cache[key];
                    // Iterates a copy of the camera ids because entries are removed from this
                    // dictionary inside the loop.
                    foreach (var subKey in values.Keys.ToList())
                    {
                        if (values[subKey] < lessThen)
                        {
                            values.Remove(subKey);
                        }
                    }

                    if (values.Any()) continue;

                    toClear.Add(key);
                }

                return toClear;
            }
        }

        public List<StreamKey> GetActiveStreams()
        {
            lock (lock_object)
            {
                return cache.Where(x => x.Value.Count > 0).Select(x => x.Key).ToList();
            }
        }

        public void Clear()
        {
            lock (lock_object)
            {
                foreach (var key in cache.Keys.ToList())
                {
                    // Only streams with no cameras are removed; active ones are kept.
                    if (cache[key].Any()) continue;

                    cache.Remove(key);
                }
            }
        }
    }

    public class StreamKey
    {
        private StreamTypes streamType;

        public Guid ChannelId { get; private set; }

        public StreamTypes GetStreamType()
        {
            return streamType;
        }

        private void SetStreamType(StreamTypes value)
        {
            streamType = value;
        }

        public StreamKey(Guid channelId, StreamTypes channelStreamType)
        {
            ChannelId = channelId;
            SetStreamType(channelStreamType);
        }

        public override bool Equals(object obj)
        {
            var other = obj as StreamKey;
            if (ReferenceEquals(other, null)) return false;
            return ChannelId.Equals(other.ChannelId) && GetStreamType().Equals(other.GetStreamType());
        }

        public override int GetHashCode()
        {
            // Equal keys give equal hashes, as Dictionary lookups need.
            return ChannelId.GetHashCode() ^ GetStreamType().GetHashCode();
        }

        public static bool operator ==(StreamKey p1, StreamKey p2)
        {
            // Returns false whenever either side is null, so two null keys are not equal and !=
            // gives true for them.
            if (ReferenceEquals(p1, null) || ReferenceEquals(p2, null)) return false;
            return p1.Equals(p2);
        }

        public static bool operator !=(StreamKey p1, StreamKey p2)
        {
            return !(p1 == p2);
        }
    }

}
