/*
 * Hands out one shared channel manager per stream key. Each closed TManager type gets its own
 * static dictionary, and entries are never removed.
 */
using System;
using System.Collections.Generic;

namespace Mp4Boxes
{
    public static class InstanceCache<TManager> where TManager : ChannelManagerBase, new()
    {
        public static TManager GetOrCreate(StreamKey key)
        {
            // Locking makes the lookup and the insert one step, so concurrent callers with an
            // equal key get the same manager.
            lock (instances)
            {
                if (!instances.TryGetValue(key, out var manager))
                {
                    manager = Activator.CreateInstance<TManager>();
                    instances.Add(key, manager);
                }
                return manager;
            }
        }
        
        private static readonly Dictionary<StreamKey, TManager> instances = new Dictionary<StreamKey, TManager>();
    }
}
