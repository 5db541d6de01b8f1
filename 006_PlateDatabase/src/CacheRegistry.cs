/*
 * Keeps one process-wide registry of cache stores keyed by the pair of a Guid and a writer URI.
 * GetOrCreateStore reuses the store registered for that pair when its name equals the requested
 * connection string. Otherwise it disposes that entry and builds a new store, updater and session
 * through CreateInner, which also hooks the session's connection event and waits for the first
 * load. RemoveStore disposes and drops an entry. All list access runs under one instance lock, so
 * lookups, replacements and removals never interleave.
 */
using System.Collections.Generic;
using System.Linq;

namespace PlateDatabase
{
    internal class CacheRegistry
    {
        /// <summary>
        /// Created lazily by Instance under _lockCurrent, so concurrent first calls still get a
        /// single object.
        /// </summary>
        private static CacheRegistry _factory;
        private static readonly object _lockCurrent = new object();

        private readonly object _lock = new object();
        /// <summary>
        /// Holds at most one entry per Guid and writer URI pair, since CreateInner adds an entry
        /// only after FindExistService finds none for that pair.
        /// </summary>
        private readonly List<NamedRegistration> _dataBaseCacheUpdaterHolderList = new List<NamedRegistration>();

        public static CacheRegistry Instance()
        {
            lock (_lockCurrent)
            {
                return _factory ?? (_factory = new CacheRegistry());
            }
        }

        private CacheRegistry() { }

        public ICarDataStore GetOrCreateStore(
            System.Guid uid,
            string connectionString,
            string carDatabaseWriterUri,
            ICarSession session,
            ICarCommandProcessor commandProcessor,
            ConnectionSettingsPair settings)
        {
            lock (_lock)
            {
                var alreadyExist = FindExistService(uid, carDatabaseWriterUri);
                // A match on the pair is reused only when its stored name equals the requested
                // connection string; a different string means the old updater is disposed and the
                // entry replaced.
                if (alreadyExist != null)
                {
                    if (alreadyExist.Descriptor().GetName().Equals(connectionString))
                    {
                        return alreadyExist.Descriptor().GetStore();
                    }
                    else
                    {
                        alreadyExist.Descriptor().Dispose();
                        _dataBaseCacheUpdaterHolderList.Remove(alreadyExist);
                    }
                }

                return CreateInner(
                    uid,
                    connectionString,
                    carDatabaseWriterUri,
                    session,
                    commandProcessor,
                    settings);
            }
        }

        public void RemoveStore(System.Guid uid, string carDatabaseWriterUri)
        {
            lock (_lock)
            {
                var findExistService = FindExistService(uid, carDatabaseWriterUri);
                if (findExistService == null)
                {
                    return;
                }
                findExistService.Descriptor().Dispose();
                _dataBaseCacheUpdaterHolderList.Remove(findExistService);
            }
        }

        private ICarDataStore CreateInner(
            System.Guid uid,
            string connectionString,
            string carDatabaseWriterUri,
            ICarSession session,
            ICarCommandProcessor commandProcessor,
            ConnectionSettingsPair settings)
        {
            var store = new CarCacheStore();

            var cacheUpdater = new CacheUpdater(
                store,
                session,
                commandProcessor);

            var cacheSession = new CacheSession(connectionString, store, cacheUpdater);

            // Adds the registration only if the pair has none; when called from GetOrCreateStore,
            // any earlier entry for the pair has already been removed.
            var findExistService = FindExistService(uid, carDatabaseWriterUri);
            if (findExistService == null)
            {
                findExistService = new NamedRegistration(carDatabaseWriterUri, uid, cacheSession);
                _dataBaseCacheUpdaterHolderList.Add(findExistService);
            }

            // Each connection change reloads the cache synchronously on the raising thread;
            // failures are logged and not rethrown to the event source.
            session.ConnectionChanged +=
                () =>
                {
                    try
                    {
                        cacheUpdater.UpdateCacheAsync().GetAwaiter().GetResult();
                    }
                    catch (System.Exception ex)
                    {
                        AppEnvironment.LogHelper.Logger.Exception(ex, "Error on process update storage (9BBEAA81-F87F-4EEA-8B3D-85096DBAE5C3)");
                    }
                };

            // With StartUpdateInBackground set, one update runs on the thread pool; otherwise a
            // repeating loop starts that reloads, then waits 20000 ms, until the updater is
            // disposed.
            if (settings.StartUpdateInBackground)
            {
                System.Threading.Tasks.Task.Run(async () => await cacheUpdater.UpdateCacheAsync());
            }
            else
            {
                cacheUpdater.StartBackgroundUpdate(20000);
            }

            // Blocks up to 120000 ms for the first successful load while the registry lock is
            // still held; on timeout only a message is logged and the store, possibly still empty,
            // is returned anyway.
            if (!cacheUpdater.WaitForInitialization(120000))
            {
                AppEnvironment.LogHelper.Logger.Info("Failed to wait for the initialization of the cache update ...");
            }

            return store;
        }

        private NamedRegistration FindExistService(System.Guid uid, string carDatabaseWriterUri)
        {
            return _dataBaseCacheUpdaterHolderList
                .FirstOrDefault(holder => holder.Identifier() == uid && holder.Key() == carDatabaseWriterUri);
        }
    }
}
