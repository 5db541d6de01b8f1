/*
 * Bundles a store with the updater that refreshes it, under the name that the registry compares
 * against a requested connection string.
 */
using System;

namespace PlateDatabase
{
    internal class CacheSession : IDisposable
    {
        private readonly string _carLinkerUri;
        private readonly ICarDataStore _cardatabaseServerCache;
        private readonly CacheUpdater _cardatabaseServerCacheUpdater;

        public CacheSession(
            string carDatabaseWriterUri, ICarDataStore cardatabaseServerCache, CacheUpdater cardatabaseServerCacheUpdater)
        {
            _carLinkerUri = carDatabaseWriterUri;
            _cardatabaseServerCache = cardatabaseServerCache;
            _cardatabaseServerCacheUpdater = cardatabaseServerCacheUpdater;
        }

        public string GetName()
        {
            return _carLinkerUri;
        }

        public ICarDataStore GetStore()
        {
            return _cardatabaseServerCache;
        }

        public CacheUpdater GetUpdater()
        {
            return _cardatabaseServerCacheUpdater;
        }

        /// <summary>
        /// Disposes only the updater, which stops its reload loop; the store itself is left as is
        /// and may still be held by callers that got it from the registry.
        /// </summary>
        public void Dispose()
        {
            GetUpdater().Dispose();
        }
    }
}
