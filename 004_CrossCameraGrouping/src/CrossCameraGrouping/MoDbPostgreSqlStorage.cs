using Gardalor.Archiving.InteractiveSearch;
using Gardalor.RealTimeFrameProviding;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CrossCameraGrouping
{
    /// <summary>
    /// Moving objects database (MoDb) access class
    /// </summary>
    public class MoDbPostgreSqlStorage
    {
        /// <summary>
        /// Flag indicating that the database has been initialized
        /// </summary>
        private bool isInitialized = default;
        /// <summary>
        /// Source RT-server
        /// </summary>
        private readonly DatabaseConnection connection;
        /// <summary>
        /// MoDb access component
        /// </summary>
        private readonly MotionObjectRepository repository;
        /// <summary>
        /// Synchronization object
        /// </summary>
        private readonly object syncRoot;
        /// <summary>
        /// Separate promoting of moving objects in MoKD to MoDb
        /// </summary>
        private readonly Timing.IArchive archive;

        /// <summary>
        /// Flag indicating that the database has been initialized
        /// </summary>
        public bool IsInitialized()
        {
            return isInitialized;
        }

        /// <summary>
        /// Flag indicating that the database has been initialized
        /// </summary>
        private void SetInitialized(
            bool value)
        {
            isInitialized = value;
        }

        /// <summary>
        /// Database constructor
        /// </summary>
        public MoDbPostgreSqlStorage(DatabaseConnection databaseConnection, Timing.IArchive archiveTiming = null)
        {
            connection = databaseConnection;
            syncRoot = new object();
            archive = archiveTiming;

            repository = new MotionObjectRepository(new ConnectionFactory(connection));
            // The result is stored rather than thrown, so a failed initialization still yields a
            // usable object; callers check IsInitialized().
            SetInitialized(InitializeDatabase());
        }

        /// <summary>
        /// Initialize a database
        /// </summary>
        private bool InitializeDatabase()
        {
            lock (syncRoot)
            {
                InteractiveSearchLogging.GetLogger()?.Ycx57EqdO0J("MoDbPostgreSqlStorage: initializing MoDd database...");

                DatabaseInitializer initializer = new DatabaseInitializer(new ConnectionFactory(connection));
                if (!initializer.Initialize())
                {
                    return false;
                }

                InteractiveSearchLogging.GetLogger()?.Ycx57EqdO0J("MoDbPostgreSqlStorage: MoDb database initialization complete");
                return true;
            }
        }

        /// <summary>
        /// Getting frame parts from server archive
        /// </summary>
        public Int32 SearchFrameParts(List<Guid> sourceIds, Gardalor.Archiving.InteractiveSearch.InteractiveSearchParams searchParams, out List<Gardalor.Archiving.FramePartLink> frameParts)
        {
            DateTime archivedTime = DateTime.MinValue;

            // A separate flag is set for the archive search, which is only when the moving object was archived,
            // but in MoDb it is NOT yet (a special Timing.IArchive is used for this)
            if (archive != null)
            {
                // Only a value from the archive timing replaces MinValue; without it the search
                // gets DateTime.MinValue as the archived time.
                var archiveTime = archive.oA95r8fLJIi();
                if (archiveTime.HasValue)
                {
                    archivedTime = archiveTime.Value;
                }
            }

            // The returned count always equals the size of the list handed back, after any
            // trimming done by the repository.
            frameParts = repository.SearchFrames(sourceIds, searchParams, archivedTime);

            return frameParts.Count;
        }

        /// <summary>
        /// Recording moving objects related to the event in MoKD
        /// </summary>
        public async Task SaveMotionEventAsync(Guid sourceId, MotionObjectEvent motionEvent)
        {
            // The synchronous database work runs on a dedicated long-running thread so blocking
            // I/O does not hold a thread-pool worker.
            Task task = new Task(() =>
            {
                SaveMotionEvent(sourceId, motionEvent);
            }, TaskCreationOptions.LongRunning);
            task.Start();
            await task;
        }

        /// <summary>
        /// Deleting old MoDb tables
        /// </summary>
        public async Task CreatePartitionAsync(DateTime cutoff)
        {
            // Despite its name this only drops tables older than the cutoff; it creates nothing.
            Task task = new Task(() =>
            {
                DropOldTables(cutoff);
            }, TaskCreationOptions.LongRunning);
            task.Start();
            await task;
        }

        /// <summary>
        /// Recording moving objects related to the event in MoKD
        /// </summary>
        private void SaveMotionEvent(Guid sourceId, MotionObjectEvent motionEvent)
        {
            // The retry happens only when the insert failed because no partition covers the event
            // time; any other failure is not retried.
            Boolean partitionMissing;

            // 3.2.75 If the table in MoDb has been deleted, then we get an error the first time,
            // but then we need to create a table and commit the data (for this you need to repeat it once again)
            if (!repository.TryInsertMotionObject(sourceId, motionEvent, out partitionMissing) &&
                partitionMissing)
            {
                // We create a table (if it already exists, nothing will happen)
                repository.CreatePartitions(motionEvent.EventTime);

                // We are trying to commit the data again
                repository.TryInsertMotionObject(sourceId, motionEvent, out partitionMissing);
            }
        }

        /// <summary>
        /// Deleting old MoDb tables
        /// </summary>
        private void DropOldTables(DateTime cutoff)
        {
            List<String> tableNames = repository.GetTableNames();
            List<String> oldTables = GetOldTables(tableNames, cutoff);
            repository.DropTables(oldTables);
        }

        /// <summary>
        /// Get a list of old tables to remove from the database
        /// </summary>
        private List<String> GetOldTables(List<String> tableNames, DateTime cutoff)
        {
            List<String> result = new List<string>();

            foreach (String tableName in tableNames)
            {
                // Only names with at least eight '_'-separated parts are considered, e.g.
                // "motionobjects_2024_01_31__10_20_30" gives parts 1..3 as the date and 5..7 as
                // the time, with part 4 empty from the double underscore.
                String[] parts = tableName.Split('_');
                if (parts.Length < 8)
                {
                    // Tables with fewer parts, such as the parent tables "motionobjects" and
                    // "moembeddings", are never dropped.
                    continue;
                }

                DateTime tableTime = new DateTime();
                // A name with eight or more parts whose date fields are not numbers, or not a
                // valid date, throws here and stops the whole cleanup.
                tableTime = new DateTime(Convert.ToInt32(parts[1]),
                                                        Convert.ToInt32(parts[2]),
                                                        Convert.ToInt32(parts[3]),
                                                        Convert.ToInt32(parts[5]),
                                                        Convert.ToInt32(parts[6]),
                                                        Convert.ToInt32(parts[7]));

                // The time in the name is compared directly with the cutoff, so both must be on
                // the same clock; partition names are built from UTC time.
                if (tableTime < cutoff)
                {
                    result.Add(tableName);
                }
            }

            return result;
        }
    }
}
