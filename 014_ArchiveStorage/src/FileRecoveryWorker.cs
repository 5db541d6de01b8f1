/*
 * Runs the recovery steps for one database file against a backup manager, in a fixed order where
 * each step depends on the previous one. It first releases a lock where the file can be opened,
 * returns early when the file needs no recovery, and refuses files for which IsPending is false
 * while IsEncrypted is true. Then it checks the time budget, passes the remaining milliseconds to
 * Deactivate, and verifies the result with IsLocked and Exists. Every failure is reported by
 * throwing, and on the restore and verification failures it calls CanDelete(0) first.
 */
using System;

namespace ArchiveStorage
{
    /// <summary>
    /// Class for recovering broken DB files
    /// </summary>
    internal class FileRecoveryWorker
    {
        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="database">File structure describing the file to be restored</param>
        /// <param name="backupManager">Manager for working with backup copies</param>
        public FileRecoveryWorker(IFileEntryInfo database, IFileEntryOperations backupManager)
        {
            this.databaseInformation = database;
            this.databaseBackupManager = backupManager;
            logger = ArchiveCommon.LogManager.GetLogger("DatabaseBackup");
        }

        /// <summary>
        /// Restoring the broken DB
        /// </summary>
        /// <param name="timeout">Timeout on recovery of a DB file</param>
        public void Recover(int timeout)
        {
            DateTime startTime = DateTime.UtcNow;
            // The lock is released only when CanOpen reports the file openable; the later steps
            // run either way.
            if(databaseBackupManager.CanOpen(databaseInformation))
            {
                databaseBackupManager.ReleaseLock(databaseInformation);
            }

            // A file for which IsHidden is false needs no recovery, and the method returns without
            // throwing.
            if(!databaseBackupManager.IsHidden(databaseInformation))
            {
                logger.Info("The file does not require recovery: " + databaseInformation.Name);
                return;
            }

            // Both conditions must hold to throw: IsPending false and IsEncrypted true.
            if(!databaseInformation.IsPending()
                && databaseInformation.IsEncrypted)
            {
                logger.Info("Failed to mention the file as damaged: " + databaseInformation.Name);
                throw new BackupStepException("Failed to mark original file as corrupted");
            }

            // The elapsed time is checked before the restore starts; the TimeoutException thrown
            // here is what makes DatabaseRecoveryService stop the whole run.
            bool checkResult = ArchiveCommon.TimeHelper.IsTimeoutExpired(DateTime.UtcNow, startTime, timeout, true);
            if(checkResult)
            {
                logger.Warn("We did not have time to go through the entire check cycle." +
                    "Stopped on " + databaseInformation.Name);
                throw new TimeoutException();
            }

            // Only the time still left goes to the restore, so the budget set by the caller covers
            // all the steps.
            int timeOnBackup = calculateRemainingTime(timeout, startTime);

            try
            {
                databaseBackupManager.Deactivate(databaseInformation, timeOnBackup);
            }
            catch(Exception)
            {
                logger.Info("Failed to restore the file: " + databaseInformation.Name);
                // CanDelete(0) runs before the exception is rethrown, so the caller still receives
                // the original error.
                databaseInformation.CanDelete(0);
                throw;
            }

            databaseInformation.IsLinked();

            // A restore that completes but fails the IsLocked check is treated as damaged and
            // raises its own exception.
            if(!databaseBackupManager.IsLocked(databaseInformation))
            {
                logger.Info("The file is restored with damage: " + databaseInformation.Name);
                databaseInformation.CanDelete(0);

                throw new BackupStepException("Restored file was corrupted");
            }

            databaseInformation.IsVisible(0);

            // Exists is the final check; false here ends recovery with an exception even though
            // the restore itself ran.
            if(!databaseBackupManager.Exists(databaseInformation))
            {
                logger.Info("Failed to finalize recovery for the file " + databaseInformation.Name);
                throw new BackupStepException("Failed to finalize backup");
            }

            logger.Info("The file has been successfully restored: " + databaseInformation.Name);
        }

        private int calculateRemainingTime(int timeout, DateTime startTime)
        {
            // Returns timeout minus elapsed ms, rounded: 20000 ms with 1500.4 ms passed gives
            // 18500. Duration keeps the elapsed time non-negative if the clock moves back. The
            // result is negative once more than the timeout has passed.
            double leftTime = timeout;
            TimeSpan timePassed = DateTime.UtcNow - startTime;
            timePassed = timePassed.Duration();
            return Convert.ToInt32(leftTime - timePassed.TotalMilliseconds);
        }

        private readonly IFileEntryInfo databaseInformation;
        private readonly IFileEntryOperations databaseBackupManager;
        private readonly ArchiveKeys.ActivityLogger logger;
    }
}
