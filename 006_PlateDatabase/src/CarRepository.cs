/*
 * Stores car records and car groups in a Firebird database and, when the settings enable
 * replication, keeps a second database in step through a replication engine. The constructor makes
 * sure the needed database files exist, records their state in a shared SyncState, and starts
 * replication only when both exist. Every write runs on a long-running task against the primary
 * database, then asks the engine, if there is one, to synchronize. Snapshots are read from the
 * secondary database when replication is on and from the primary otherwise. The seeded flag is
 * refreshed each time the engine reports a connection change.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using AppEnvironment;
using FirebirdSql.Data.FirebirdClient;
using PlateRecognition;
using PlateRecognition.Common;

namespace PlateDatabase
{
    internal class CarRepository : ICarSession, IDisposable
    {
        private readonly ConnectionSettingsPair _settings;
        /// <summary>
        /// Stays null when replication is disabled or the secondary database could not be ensured;
        /// every use goes through ?. so writes then skip synchronization and Dispose does nothing.
        /// </summary>
        private readonly Replication.ReplicationEngine _replication;
        private readonly object _syncRoot = new object();
        /// <summary>
        /// Exposed as Transaction; its migrated flag comes from the primary database check and its
        /// seeded flag is true when the secondary holds zero records.
        /// </summary>
        private SyncState _syncState = new SyncState();

        public CarRepository(ConnectionSettingsPair curDbSettings, ICarCommandProcessor interprocessionSync, Guid directory)
        {
            _settings = curDbSettings;

            lock (_syncRoot)
            {
                // Without replication only the primary database is ensured; on failure the command
                // processor is stopped, and in either case the constructor returns with no engine.
                if (!_settings.IsReplicationEnabled)
                {
                    var databaseCurCopyFileName =
                        new FirebirdConnector(_settings.Primary);
                    if (!DatabaseInitializer.EnsureDatabase(databaseCurCopyFileName))
                    {
                        interprocessionSync.Stop();
                    }
                    return;
                }

                var databaseFileName =
                    new FirebirdConnector(_settings.Primary);
                var databaseMainFileName =
                    new FirebirdConnector(_settings.Secondary);

                var curDatabaseFileIsExists = DatabaseInitializer.EnsureDatabase(databaseFileName);
                var databaseMainFileIsExists = DatabaseInitializer.EnsureDatabase(databaseMainFileName);

                // Both flags are set before the secondary check below can return, so they are
                // filled in even when the engine is never created.
                _syncState.SetMigrated(curDatabaseFileIsExists);
                _syncState.SetSeeded(IsSecondaryEmpty());

                // A missing secondary database stops the command processor and leaves the
                // repository without replication, so IsConnected reports false.
                if (!databaseMainFileIsExists)
                {
                    interprocessionSync.Stop();
                    return;
                }

                var connectionStringBuilder = new TableSetProvider();
                var from = new FirebirdConnection(_settings.Primary);
                var fileToFile = new FirebirdConnection(_settings.Secondary);

                var role = LogHelper.ReplicationPolicy;
                // The secondary connection is passed before the primary one; the handler is
                // attached before Start so change notifications raised from Start onward reach it.
                _replication = new Replication.ReplicationEngine(connectionStringBuilder, fileToFile, from, role, directory);
                _replication.ConnectionChanged += OnReplicationConnectionChanged;
                _replication.Start();
            }
        }

        /// <summary>
        /// Recounts the secondary records before forwarding the event, so subscribers reading
        /// Transaction see the refreshed seeded flag.
        /// </summary>
        private void OnReplicationConnectionChanged()
        {
            _syncState.SetSeeded(IsSecondaryEmpty());
            ConnectionChanged?.Invoke();
        }

        public void Dispose()
        {
            _replication?.Stop();
        }

        public event Action ConnectionChanged;

        public bool IsConnected
        {
            // Reflects only that the engine was created in the constructor, not the engine's own
            // connection state.
            get { return _replication != null; }
        }

        public SyncState Transaction
        {
            get { return _syncState; }
        }

        /// <summary>
        /// Drops the secondary database if its file exists; any exception, including one from the
        /// drop, is logged and not rethrown.
        /// </summary>
        public void Flush()
        {
            var databaseFileName = _settings.Secondary.DatabasePath;
            var databaseFile =
                new FirebirdConnector(_settings.Secondary);
            try
            {
                if (!File.Exists(databaseFileName))
                    return;
                FbConnection.DropDatabase(databaseFile.BuildConnectionString());
            }
            catch (Exception exception)
            {
                LogHelper.Logger.Error(exception, "Failed to delete a local copy of the database: " + databaseFile.GetConnectionSettings().DatabasePath);
            }
        }

        public async Task<CardSnapshot> CreateSnapshotAsync()
        {
            // The load runs on a dedicated long-running task so the caller's thread is not blocked
            // while every record is read.
            return await Task.Factory.StartNew(LoadSnapshot, TaskCreationOptions.LongRunning);
        }

        public async Task AddRecordAsync(CarRecord carRecord)
        {
            // Synchronization is requested only after the write finishes; if the write throws a
            // CarException, the await rethrows it and Synchronize is skipped.
            await Task.Factory.StartNew(() => AddCar(carRecord), TaskCreationOptions.LongRunning);
            _replication?.Synchronize();
        }

        public async Task RemoveRecordAsync(CarRecord carRecord)
        {
            await Task.Factory.StartNew(() => RemoveCar(carRecord), TaskCreationOptions.LongRunning);
            _replication?.Synchronize();
        }

        public async Task UpdateRecordAsync(CarRecord carRecord)
        {
            await Task.Factory.StartNew(() => UpdateCar(carRecord), TaskCreationOptions.LongRunning);
            _replication?.Synchronize();
        }

        public async Task AddGroupAsync(CarGroup carGroup)
        {
            await Task.Factory.StartNew(() => AddGroup(carGroup), TaskCreationOptions.LongRunning);
            _replication?.Synchronize();
        }

        public async Task RemoveGroupAsync(CarGroup carGroup)
        {
            await Task.Factory.StartNew(() => RemoveGroup(carGroup), TaskCreationOptions.LongRunning);
            _replication?.Synchronize();
        }

        public async Task UpdateGroupAsync(CarGroup carGroup)
        {
            await Task.Factory.StartNew(() => UpdateGroup(carGroup), TaskCreationOptions.LongRunning);
            _replication?.Synchronize();
        }

        /// <summary>
        /// Each write helper opens its own DatabaseInitializer on the primary database, disposes it
        /// when done, and turns a false result into a CarException naming the operation.
        /// </summary>
        private void UpdateGroup(CarGroup carGroup)
        {
            using (var transactionManager = new DatabaseInitializer(new FirebirdConnector(_settings.Primary)))
            {
                if (!transactionManager.ModifyCarGroup(carGroup))
                {
                    throw new CarException("UpdateGroupAsync");
                }
            }
        }

        private void RemoveGroup(CarGroup carGroup)
        {
            using (var transactionManager = new DatabaseInitializer(new FirebirdConnector(_settings.Primary)))
            {
                if (!transactionManager.RemoveCarGroup(carGroup))
                {
                    throw new CarException("RemoveGroupAsync");
                }
            }
        }

        private void AddGroup(CarGroup carGroup)
        {
            using (var transactionManager = new DatabaseInitializer(new FirebirdConnector(_settings.Primary)))
            {
                if (!transactionManager.AddCarGroup(carGroup))
                {
                    throw new CarException("AddGroup");
                }
            }
        }

        private void UpdateCar(CarRecord carRecord)
        {
            using (var transactionManager = new DatabaseInitializer(new FirebirdConnector(_settings.Primary)))
            {
                if (!transactionManager.UpdateCarRecord(carRecord))
                {
                    throw new CarException("UpdateCar");
                }
            }
        }

        private void RemoveCar(CarRecord carRecord)
        {
            using (var transactionManager = new DatabaseInitializer(new FirebirdConnector(_settings.Primary)))
            {
                if (!transactionManager.DeleteCarRecord(carRecord))
                {
                    throw new CarException("RemoveCar");
                }
            }
        }

        private void AddCar(CarRecord carRecord)
        {
            using (var transactionManager = new DatabaseInitializer(new FirebirdConnector(_settings.Primary)))
            {
                if (!transactionManager.AddCarRecord(carRecord))
                {
                    throw new CarException("AddCar");
                }
            }
        }

        private CardSnapshot LoadSnapshot()
        {
            FirebirdConnectionInfo databaseFileName;
            // With replication enabled the snapshot reads the secondary database, while every
            // write in this class targets the primary.
            if (_settings.IsReplicationEnabled)
                databaseFileName = _settings.Secondary;
            else
                databaseFileName = _settings.Primary;
            using (var transactionManager = new DatabaseInitializer(new FirebirdConnector(databaseFileName)))
            {
                return transactionManager.LoadAll();
            }
        }

        /// <summary>
        /// True only when the secondary record count is exactly zero; used for the seeded flag both
        /// at construction and on each connection change.
        /// </summary>
        private bool IsSecondaryEmpty()
        {
            using (var transactionManager = new DatabaseInitializer(new FirebirdConnector(_settings.Secondary)))
            {
                return transactionManager.GetRecordsCount() == 0;
            }
        }
    }
}
