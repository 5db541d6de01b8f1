/*
 * Keeps face records and groups in a Firebird database, optionally mirrored to a replica database
 * that a sync service keeps in step. HasPendingChanges must run first: under a lock it creates the
 * databases once, starts the sync service when replication is on, and then starts or stops the
 * submitted command runners depending on the outcome. Writes always go to the main database on a
 * dedicated long-running task and then ask the sync service to reconnect. Reads and snapshots use
 * the replica when replication is on. The sync service's two callbacks update the shared SyncFlags
 * and raise the flush handlers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ArchiveQueries;
using ArchiveSearch;
using Diagnostics2;
using FaceRecognition;
using FaceRecognition.Common;
using FirebirdSql.Data.FirebirdClient;

namespace FaceStorage
{
    internal class FirebirdFaceStorage : IFaceStorage, IDisposable
    {
        private readonly CacheOptions _database;
        private readonly Guid _guid;
        /// <summary>
        /// Filled in pairs by Submit, so both lists grow together; HasPendingChanges starts every
        /// runner when initialization fails and stops every runner when it succeeds.
        /// </summary>
        private readonly List<IFaceCommandRunner> _recordFreeDatabases;
        private readonly List<IExternalFaceCommandRunner> _recordGxDatabases;
        /// <summary>
        /// Guards the one-time initialization in HasPendingChanges so two callers cannot create the
        /// databases or the sync service twice.
        /// </summary>
        private readonly object _stateLock;
        /// <summary>
        /// Set only after a successful initialization; a failed attempt leaves it false, so the
        /// next call tries again.
        /// </summary>
        private bool _isInitialized;
        private FaceDataService? _reader;
        /// <summary>
        /// Created only by HasPendingChanges when replication is enabled. IsRunning reports whether
        /// it exists, and each write method uses it to request a reconnect after the change.
        /// </summary>
        private IFaceSyncService? _replicaController;

        /// <summary>
        /// Raised by both sync callbacks; AddFlushHandler and RemoveFlushHandler combine delegates
        /// onto it.
        /// </summary>
        private event Action? _subscribers;

        /// <summary>
        /// Shared state that the sync callbacks write; GetSession hands out this same instance.
        /// </summary>
        private SyncFlags _replicaState = new SyncFlags();

        public FirebirdFaceStorage(CacheOptions database, Guid guid)
        {
            _database = database;
            _guid = guid;
            _isInitialized = false;
            _recordFreeDatabases = new List<IFaceCommandRunner>();
            _recordGxDatabases = new List<IExternalFaceCommandRunner>();
            _stateLock = new object();
        }

        public void AddFlushHandler(Action action)
        {
            _subscribers += action;
        }

        public void RemoveFlushHandler(Action action)
        {
            _subscribers -= action;
        }

        /// <summary>
        /// True once replication has been set up, whether or not database initialization itself
        /// succeeded.
        /// </summary>
        public bool IsRunning()
        {
            return _replicaController != null;
        }

        public SyncFlags GetSession()
        {
            return _replicaState;
        }

        public CacheOptions GetSettings()
        {
            return _database;
        }
        /// <summary>
        /// Only the sync service is released, and only when replication created it; the
        /// FaceDataService instances are created per call and are not held here.
        /// </summary>
        public void Dispose()
        {
            if (!IsRunning())
                return;
            _replicaController!.Dispose();
        }

        public void Submit(IFaceCommandRunner recordFreeDatabase, IExternalFaceCommandRunner recordGxDatabase)
        {
            _recordFreeDatabases.Add(recordFreeDatabase);
            _recordGxDatabases.Add(recordGxDatabase);
        }

        /// <summary>
        /// Despite its name, this performs the one-time initialization and returns whether the
        /// storage is ready. Once it has returned true, later calls return true at once without
        /// touching the databases.
        /// </summary>
        public bool HasPendingChanges()
        {
            lock (_stateLock)
            {
                if (_isInitialized)
                    return true;
                ErrorLogger.LogToDebugStatic("FaceDatabaseFirebirdStorage: initliazing FaceRecognition database...");
                var connectionString = new FirebirdConnectionFactory(_database.DatabasePath);
                var databaseControl = new DatabaseInitializer(connectionString);
                // Prepares the main database; this result decides readiness only when replication
                // is off.
                var result = databaseControl.Initialize();
                var backupResult = true;
                if (_database.IsReplicationEnabled)
                {
                    var backupDatabaseControl = new DatabaseInitializer(new FirebirdConnectionFactory(_database.ReplicaDatabasePath));
                    backupResult = backupDatabaseControl.Initialize();
                    
                    var replicaDbFilter = new TableFactoryProvider();
                    var connectionStringMain = new FirebirdConnectionWrapper(_database.DatabasePath);
                    var connectionStringBackup = new FirebirdConnectionWrapper(_database.ReplicaDatabasePath);
                    var hostModelIdentifier = ErrorLogger.GetHostModelIdentifierStatic();
                    _replicaController = new FirebirdSyncService(replicaDbFilter, connectionStringBackup, connectionStringMain,
                        hostModelIdentifier, _guid);
                    // These two callbacks drive the shared SyncFlags: UpdateReplicaAvailability
                    // marks adds as pending and clears updates, and
                    // IsReplicaStatusTrackingRequired marks updates as pending.
                    _replicaController.EnableAndInitializeStatusTracking(UpdateReplicaAvailability);
                    _replicaController.EnableAndRunStatusProcessing(IsReplicaStatusTrackingRequired);
                    // Seeds availability before any callback fires, so GetSession reflects the
                    // replica right after setup.
                    _replicaState.UpdateAreTablesAvailable(IsReplicaEnabled());
                }
                // With replication on, only the replica's result decides success; with it off,
                // only the main result does. For example, if the main database succeeds, the
                // replica fails and replication is on, the runners are started and false is
                // returned.
                if (!(_database.IsReplicationEnabled ? backupResult : result))
                {
                    foreach (var recordFreeDatabase in _recordFreeDatabases)
                    {
                        recordFreeDatabase.Start();
                    }

                    foreach (var recordGxDatabase in _recordGxDatabases)
                    {
                        recordGxDatabase.Start();
                    }
                    return false;
                }

                foreach (var recordFreeDatabase in _recordFreeDatabases)
                {
                    recordFreeDatabase.Stop();
                }

                foreach (var recordGxDatabase in _recordGxDatabases)
                {
                    recordGxDatabase.Stop();
                }

                // Reached only after a successful setup; with replication off the controller is
                // null and this does nothing.
                _replicaController?.SetReplicaState();
                ErrorLogger.LogToDebugStatic("FaceDatabaseFirebirdStorage: FaceRecognition database initialization complete");
                // Set last and inside the lock, so a caller waiting on the lock sees the finished
                // state and returns true.
                _isInitialized = true;
                return true;
            }
        }

        /// <summary>
        /// Drops the replica database file if it exists and leaves the main database untouched. Any
        /// failure, including one from the drop, is logged and swallowed, so callers get no error.
        /// </summary>
        public void Commit()
        {
            var databasePath = _database.ReplicaDatabasePath.DatabasePath;
            var connectionString = new FirebirdConnectionFactory(_database.ReplicaDatabasePath);
            try
            {
                if (!File.Exists(databasePath))
                    return;
                FbConnection.DropDatabase(connectionString.BuildConnectionString());
            }
            catch (Exception e)
            {
                ErrorLogger.LogExceptionStatic(e,
                    $"Failed to delete a local copy of the database: {connectionString.GetSettings().DatabasePath}");
            }
        }

        /// <summary>
        /// Reports progress of the snapshot being built; double.MinValue means no build is running,
        /// so callers must treat it as a sentinel and not as a percentage.
        /// </summary>
        public double GetLoad()
        {
            return _reader?.MatchPercent() ?? double.MinValue;
        }

        public async Task<CacheSnapshot> GetRecordsSinceAsync(DateTime minDate)
        {
            // A LongRunning task gets its own thread, which keeps the blocking database read off
            // the thread pool; exceptions from the build surface at the await.
            var createBackupTask = new Task<CacheSnapshot>(() => CreateDatabaseBackupLocally(minDate), TaskCreationOptions.LongRunning);
            createBackupTask.Start();
            var result = await createBackupTask;
            return result;
        }

        public async Task<FacePatterns> GetPatternsAsync(Guid recordId)
        {
            var task = new Task<FacePatterns>(() => GetFacePatterns(recordId), TaskCreationOptions.LongRunning);
            task.Start();
            var result = await task;
            return result;
        }
        /// <summary>
        /// The reconnect request runs only if the write did not throw, because a failed write
        /// raises FaceException through the await.
        /// </summary>
        public async Task ReplacePatternsAsync(FaceRecord record, FacePatterns facePatterns)
        {
            var databaseWrap = new Task(() => AddRecord(record, facePatterns), TaskCreationOptions.LongRunning);
            databaseWrap.Start();
            await databaseWrap;
            _replicaController?.ForceReconnect();
        }

        public async Task RemovePersonsAsync(List<Guid> records)
        {
            var databaseWrap = new Task(() => RemoveRecords(records), TaskCreationOptions.LongRunning);
            databaseWrap.Start();
            await databaseWrap;
            _replicaController?.ForceReconnect();
        }

        public async Task UpdatePatternsAsync(FaceRecord record, FacePatterns facePatterns)
        {
            var databaseWrap = new Task(() => UpdateRecord(record, facePatterns), TaskCreationOptions.LongRunning);
            databaseWrap.Start();
            await databaseWrap;
            _replicaController?.ForceReconnect();
        }

        public async Task SaveRecordAsync(FaceRecord record)
        {
            var databaseWrap = new Task(() => UpdateRecordWithoutPatternsAndIdexes(record), TaskCreationOptions.LongRunning);
            databaseWrap.Start();
            await databaseWrap;
            _replicaController?.ForceReconnect();
        }

        public async Task SaveGroupsAsync(List<FaceGroup> groups)
        {
            var databaseWrap = new Task(() => AddGroups(groups), TaskCreationOptions.LongRunning);
            databaseWrap.Start();
            await databaseWrap;
            _replicaController?.ForceReconnect();
        }

        public async Task RemoveGroupsAsync(List<FaceGroup> groups)
        {
            var databaseWrap = new Task(() => RemoveGroups(groups), TaskCreationOptions.LongRunning);
            databaseWrap.Start();
            await databaseWrap;
            _replicaController?.ForceReconnect();
        }

        public async Task UpdateGroupsAsync(List<FaceGroup> groups)
        {
            var databaseWrap = new Task(() => UpdateGroups(groups), TaskCreationOptions.LongRunning);
            databaseWrap.Start();
            await databaseWrap;
            _replicaController?.ForceReconnect();
        }

        /// <summary>
        /// Reads from the replica when replication is on, otherwise from the main database, using a
        /// fresh service for each call.
        /// </summary>
        private FacePatterns GetFacePatterns(Guid recordId)
        {
            var databasePath = new FirebirdConnectionFactory(GetActiveDatabase(_database));
            var faceDatabase = new FaceDataService(databasePath);
            return faceDatabase.GetFacePatterns(recordId);
        }

        /// <summary>
        /// Each write helper opens its own service on the main database and turns a false result
        /// into a FaceException, which the async wrapper rethrows to its caller.
        /// </summary>
        private void UpdateGroups(List<FaceGroup> groups)
        {
            var connectionString = new FirebirdConnectionFactory(_database.DatabasePath);
            var faceDatabase = new FaceDataService(connectionString);
            if (!faceDatabase.UpdateGroups(groups))
                throw new FaceException(nameof(UpdateGroups));
        }

        private void RemoveGroups(List<FaceGroup> groups)
        {
            var connectionString = new FirebirdConnectionFactory(_database.DatabasePath);
            var faceDatabase = new FaceDataService(connectionString);
            // Only the group ids are passed on; the other fields of each group play no part in
            // removal.
            if (!faceDatabase.RemoveGroups(groups.Select(group => group.Id).ToList()))
                throw new FaceException(nameof(RemoveGroups));
        }

        private void AddGroups(List<FaceGroup> groups)
        {
            var connectionString = new FirebirdConnectionFactory(_database.DatabasePath);
            var faceDatabase = new FaceDataService(connectionString);
            if (!faceDatabase.AddGroups(groups))
                throw new FaceException(nameof(AddGroups));
        }

        private void AddRecord(FaceRecord record, FacePatterns facePatterns)
        {
            var faceDatabase = new FaceDataService(new FirebirdConnectionFactory(_database.DatabasePath));
            if (!faceDatabase.AddRecord(record, facePatterns))
                throw new FaceException(nameof(AddRecord));
        }

        private void UpdateRecord(FaceRecord record, FacePatterns facePatterns)
        {
            var faceDatabase = new FaceDataService(new FirebirdConnectionFactory(_database.DatabasePath));
            if (!faceDatabase.UpdateRecord(record, facePatterns))
                throw new FaceException(nameof(UpdateRecord));
        }

        private void UpdateRecordWithoutPatternsAndIdexes(FaceRecord record)
        {
            var faceDatabase = new FaceDataService(new FirebirdConnectionFactory(_database.DatabasePath));
            if (!faceDatabase.DeleteRecord(record))
                throw new FaceException(nameof(UpdateRecordWithoutPatternsAndIdexes));
        }

        private void RemoveRecords(List<Guid> records)
        {
            var faceDatabase = new FaceDataService(new FirebirdConnectionFactory(_database.DatabasePath));
            if (!faceDatabase.DeleteRecords(records))
                throw new FaceException(nameof(RemoveRecords));
        }

        private CacheSnapshot CreateDatabaseBackupLocally(DateTime minDate)
        {
            // Uses the replica when replication is on, so building the snapshot reads from the
            // replica and not from the main database.
            var reader = new FaceDataService(new FirebirdConnectionFactory(GetActiveDatabase(_database)));
            // The reader is kept in a field for the length of the snapshot so GetLoad
            // can report on it from another thread.
            _reader = reader;
            var result = reader.BuildSnapshot(minDate);
            _reader = null;
            return result;
        }

        /// <summary>
        /// Picks the replica location when replication is enabled, otherwise the main one; every
        /// read path goes through it.
        /// </summary>
        private DatabaseLocation GetActiveDatabase(CacheOptions config)
        {
            DatabaseLocation result;
            if (config.IsReplicationEnabled)
                result = _database.ReplicaDatabasePath;
            else
                result = _database.DatabasePath;
            return result;
        }
        
        /// <summary>
        /// Counts the records in the replica and returns true only when it holds none.
        /// </summary>
        private bool IsReplicaEnabled()
        {
            var faceDatabase = new FaceDataService(new FirebirdConnectionFactory(_database.ReplicaDatabasePath));
            return faceDatabase.CountRecords() == 0;
        }

        /// <summary>
        /// Resets the flags to adds pending and no updates pending before it notifies, so a later
        /// IsReplicaStatusTrackingRequired call will notify as well.
        /// </summary>
        private void UpdateReplicaAvailability()
        {
            _replicaState.SetHasPendingAdds(true);
            _replicaState.SetHasPendingUpdates(false);
            _replicaState.UpdateAreTablesAvailable(IsReplicaEnabled());
            _subscribers?.Invoke();
        }

        /// <summary>
        /// Notifies handlers only when adds are already pending. For example, until
        /// UpdateReplicaAvailability has run, this only sets the update flag and stays silent;
        /// after it has run, each call notifies.
        /// </summary>
        private void IsReplicaStatusTrackingRequired()
        {
            _replicaState.SetHasPendingUpdates(true);
            if (_replicaState.GetHasPendingAdds())
                _subscribers?.Invoke();
        }
    }
}
