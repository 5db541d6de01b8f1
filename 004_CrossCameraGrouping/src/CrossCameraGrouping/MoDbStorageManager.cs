/*
 * Keeps one shared MoDbPostgreSqlStorage for the whole process and drives the periodic removal of
 * old MoDb tables. GetInstance lazily builds the single manager. GetStorage creates the storage on
 * its first call and records each distinct source id passed in. RunPeriodicCleanup runs at most
 * once a minute: it takes the newest frame time found across those sources as a cutoff and has the
 * storage drop tables older than it. GetStorage must be called before cleanup, because cleanup
 * relies on the storage and searcher that GetStorage sets.
 */
using System;
using System.Collections.Generic;
using Gardalor.Archiving;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Common;
using System.Threading.Tasks;

namespace CrossCameraGrouping
{
    public class MoDbStorageManager
    {
        /// <summary>
        /// Guards storage, frameSearcher, sourceIds and lastCleanupTime, which are shared between
        /// GetStorage and RunPeriodicCleanup.
        /// </summary>
        private readonly object syncRoot = new object();

        /// <summary>
        /// Holds the distinct sources registered through GetStorage; GetLatestArchiveTime queries
        /// each of them.
        /// </summary>
        private readonly List<Guid> sourceIds = new List<Guid>();

        /// <summary>
        /// When it was the last time old MoDb tables have been deleted
        /// </summary>
        private DateTime lastCleanupTime = DateTime.MinValue;

        private MoDbPostgreSqlStorage storage;
        private IArchiveService frameSearcher;

        /// <summary>
        /// Instance of singleton
        /// </summary>
        private static MoDbStorageManager instance;

        /// <summary>
        /// Private constructor of singleton
        /// </summary>
        private MoDbStorageManager() { }

        /// <summary>
        /// Get instance of singleton (thread-safe)
        /// </summary>
        public static MoDbStorageManager GetInstance()
        {
            lock (instanceLock)
            {
                return instance = instance == null ? new MoDbStorageManager() : instance;
            }
        }

        /// <summary>
        /// Synchronization object
        /// </summary>
        private static readonly object instanceLock = new object();

        /// <summary>
        /// Get MoDb storage
        /// </summary>
        public MoDbPostgreSqlStorage GetStorage(Guid sourceId, DatabaseConnection connection, IArchiveService searcher)
        {
            lock (syncRoot)
            {
                // Only the first call's connection and searcher are kept; later calls with other
                // values still get the same storage and only add their source id.
                if(storage == null)
                {
                    storage = new MoDbPostgreSqlStorage(connection);
                    frameSearcher = searcher;
                    InteractiveSearchLogging.GetLogger()?.Ycx57EqdO0J("MoDbStorageManager: MoDbPostgreSqlStorage created");
                }
                if(!sourceIds.Contains(sourceId))
                {
                    sourceIds.Add(sourceId);
                }

                return storage;
            }
        }

        /// <summary>
        /// Initiate deleting old MoDb objects
        /// </summary>
        public void RunPeriodicCleanup()
        {
            lock (syncRoot)
            {
                DateTime now = DateTime.UtcNow;
                // Runs only when more than 60 seconds have passed. lastCleanupTime starts at
                // DateTime.MinValue, so the first call always runs. It is updated before the work,
                // so a slow or failed run is not repeated within the next minute.
                if ((now - lastCleanupTime).TotalSeconds > 60)
                {
                    lastCleanupTime = now;

                    DateTime cutoff = GetLatestArchiveTime();

                    // Blocks up to 60 seconds while syncRoot is held. If the drop takes longer,
                    // Wait returns false, that result is ignored, and the drop keeps running in
                    // the background.
                    Task.Run(async () =>
                    {
                        await storage.CreatePartitionAsync(cutoff).ConfigureAwait(false);
                    }).Wait(1000 * 60);
                }
            }
        }

        private DateTime GetLatestArchiveTime()
        {
            DateTime latestTime = DateTime.MinValue;
            
            // With no registered sources, or no frame time returned, the result stays
            // DateTime.MinValue; no table time is earlier than that, so nothing is dropped.
            foreach (Guid sourceId in sourceIds)
            {
                int outValue1 = default;
                int outValue2 = default;
                int outValue3 = default;
                int outValue4 = default;
                Byte[] frameData = default;
                DateTime? frameTime = default;
                frameSearcher.VGk5KTpTGH4(sourceId, DateTime.MinValue, out outValue1, out outValue2, out outValue3, out outValue4, out frameData, out frameTime, ArchiveFrameSearchDirection.Greater);
                if (frameTime != null &&
                    frameTime > latestTime)
                {
                    latestTime = frameTime.Value;
                }
            }

            return latestTime;
        }
    }
}
