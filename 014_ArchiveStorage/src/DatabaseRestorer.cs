/*
 * Runs a database restore on a background thread when any frame provider fails or the backup
 * manager reports completion, and reports through IsRestoring whether a restore is pending. The
 * constructor builds one Firebird backup processor and shares it between the backup manager and
 * the recovery service. StartRestore lets only one restore thread run at a time. The routine asks
 * every provider and the backup manager to stop, then restores. Afterwards it clears provider
 * failures, calls StopAll on the registry and starts the backup manager again.
 */
using ArchiveKeys;

namespace ArchiveStorage
{
    internal class DatabaseRestorer
    {
        private readonly BackupManager backupManager;
        private readonly DatabaseRecoveryService recoveryService;
        private readonly ActivityLogger logger;
        private readonly FrameSourceRegistry registry;
        private System.Threading.Thread restoreThread;
        private readonly object syncRoot = new object();
        /// <summary>
        /// Stays true after a failed restore, so IsRestoring keeps reporting true until a later run
        /// succeeds.
        /// </summary>
        private bool restoring;
        /// <summary>
        /// True only while a restore thread is running; StartRestore checks it so that a second
        /// trigger cannot start another thread.
        /// </summary>
        private bool restoreRunning;

        public bool IsRestoring()
        {
            lock (syncRoot)
            {
                return restoring;
            }
        }

        public DatabaseRestorer(ILogicDriveService driveService, Gardalor.Archiving.ArchiveConfig config, FrameSourceRegistry sourceRegistry, ArchiveCommon.ArchiveSettings settings)
        {
            FirebirdBackupProcessor backupProcessor = new FirebirdBackupProcessor(driveService, config, settings);
            registry = sourceRegistry;
            backupManager = new BackupManager(backupProcessor, sourceRegistry);
            recoveryService = new DatabaseRecoveryService(backupProcessor, sourceRegistry, settings);
            registry.AddStopped(new CompletionCallback(StartRestore));
            backupManager.AddCompletedHandler(new CompletionCallback(StartRestore));
            // A completed backup also calls Resume, which calls Stop on the backup manager.
            backupManager.AddCompletedHandler(new CompletionCallback(OnStopRequested));
            logger = ArchiveCommon.LogManager.GetLogger("DatabaseBackup");
        }

        public void Suspend()
        {
            backupManager.Start();
        }

        public void Resume()
        {
            backupManager.Stop();
        }

        private void StartRestore()
        {
            lock (syncRoot)
            {
                // Both triggers can fire close together; the second one returns here and does not
                // start another thread.
                if (restoreRunning)
                {
                    return;
                }
                restoreRunning = true;
                restoring = true;
            }
            restoreThread = new System.Threading.Thread(new System.Threading.ThreadStart(RestoreRoutine))
            {
                Name = "DatabaseRestoreRoutine",
                IsBackground = true
            };
            restoreThread.Start();
        }

        private void RestoreRoutine()
        {
            bool restored = false;
            try
            {
                Gardalor.Util.ThreadUtility.ThreadUtility.EnterBackgroundProcessingMode();
                // Waits up to 30 seconds for the providers and up to 30 seconds for the backup
                // manager, then gives the restore up to 900000 ms (15 minutes). A false result
                // from either wait does not stop the restore.
                registry.TryWaitAll(30000);
                backupManager.StopAndWait(30000);
                restored = recoveryService.RestoreDatabases(900000);
            }
            catch (System.Exception ex)
            {
                logger.Error(ex, "Unforeseen error in the process of restoring the database");
            }
            finally
            {
                try
                {
                    // Runs whether or not the restore succeeded. StopAll re-arms the registry's
                    // one-shot stopped notification and calls Start on each provider.
                    registry.ClearAllFailureStates();
                    registry.StopAll();
                    backupManager.Start();
                }
                catch (System.Exception ex)
                {
                    logger.Error(ex, "Failed to run dBManagerKeeper or DbBackupManager");
                }
                lock (syncRoot)
                {
                    restoreRunning = false;
                    if (restored)
                    {
                        restoring = false;
                    }
                }
            }
        }

        private void OnStopRequested()
        {
            Resume();
        }
    }
}
