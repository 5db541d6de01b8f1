/*
 * Shares one face data session per database id and token across the process through a lazily
 * created singleton. A request with a matching hash gets the existing cache back; a different hash
 * disposes the old entry and builds a new cache, updater and entry, which then start loading data
 * either once right away or every 20 seconds. Release disposes and forgets an entry. All access to
 * the list happens under one lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FaceRecognition.Common;
using Diagnostics2;

namespace FaceStorage
{
    internal class SessionCacheRegistry
    {
        private static readonly object
            InstanceLock = new object();

        private static SessionCacheRegistry _instance;

        public static SessionCacheRegistry GetInstance()
        {
            lock (InstanceLock)
            {
                // The lock makes sure the instance is created only once, even when threads race
                // here.
                return _instance ?? (_instance = new SessionCacheRegistry());
            }
        }

        private readonly object _lock = new object();
        private readonly List<EnrollmentRecord> _holders = new List<EnrollmentRecord>();

        private SessionCacheRegistry()
        {
        }

        public IFaceDataSession GetOrCreate(
            Guid databaseId,
            string databaseHash,
            string databaseToken,
            IFaceRecognitionEngine engine,
            FirebirdFaceStorage storage,
            CacheOptions options
        )
        {
            lock (_lock)
            {
                var holder = FindHolder(databaseId, databaseToken);
                if (holder == null)
                {
                    return CreateCache(databaseId, databaseHash, databaseToken, engine,
                        storage, options);
                }

                // The same hash reuses the stored cache and its updater as they are.
                if (holder.GetProfile().Key.Equals(databaseHash))
                {
                    return holder.GetProfile().Cache;
                }

                // The old entry is disposed and dropped before rebuilding, so the FindHolder call
                // inside CreateCache finds nothing and adds the new holder.
                holder.GetProfile().Dispose();
                _holders.Remove(holder);

                return CreateCache(databaseId, databaseHash, databaseToken, engine,
                    storage, options);
            }
        }

        public void Release(Guid databaseId, string databaseToken)
        {
            lock (_lock)
            {
                var holder = FindHolder(databaseId, databaseToken);
                // When no holder matches, nothing is disposed, and removing the null result leaves
                // the list unchanged.
                holder?.GetProfile()
                    .Dispose();

                _holders.Remove(holder);
            }
        }

        private IFaceDataSession
            CreateCache(
                Guid databaseId,
                string databaseHash,
                string databaseToken,
                IFaceRecognitionEngine engine,
                FirebirdFaceStorage storage,
                CacheOptions options
            )
        {
            var cache = new FaceCache(
                ResourceCache.GetInstance()
                    .GetOrCreate(databaseHash, engine),
                engine
            );
            var updater = new CacheUpdater(cache, storage);
            var entry = new CacheEntry
            (
                databaseHash,
                cache,
                updater
            );
            var holder = FindHolder(databaseId, databaseToken);
            if (holder == null)
            {
                holder = new EnrollmentRecord(databaseToken, databaseId, entry);
                _holders.Add(holder);
            }

            // Immediate mode runs one background update and no periodic loop. Otherwise the loop
            // updates every 20000 ms, with its first run starting at once.
            if (options.UpdateImmediately)
            {
                Task.Run(() => updater.UpdateCacheAsync());
            }
            else
            {
                updater.StartPeriodicUpdate(20000);
            }

            return cache;
        }

        private EnrollmentRecord FindHolder(Guid databaseId, string databaseToken)
        {
            return _holders.FirstOrDefault(
                holder => holder.GetId() == databaseId && holder.GetName() == databaseToken);
        }
    }
}
