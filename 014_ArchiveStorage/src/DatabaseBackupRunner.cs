/*
 * Runs one backup pass over a single database file entry in three steps: it removes stale backups,
 * checks the entry's state, then creates a backup. RunBackup throws BackupStepException when the
 * check or the backup step returns false. Errors while removing stale backups are only logged, so
 * they never stop the pass. A DatabaseBackupException from the check or the backup step goes to
 * TryFixCorruptedState, and a successful repair counts as success for that step. A WinApiError
 * raised during the backup step escapes RunBackup unchanged.
 */
using Gardalor.Archiving.DatabaseBackup;
using System;

namespace ArchiveStorage
{
    /// <summary>
    /// Бекапер баз данных.
    /// </summary>
    class DatabaseBackupRunner
    {
        /// <summary>
        /// The one entry that every step of RunBackup works on; RunBackup passes this field to each
        /// private step.
        /// </summary>
        readonly IFileEntryInfo _Maintance;
        readonly IFileEntryOperations _Backup;
        readonly ArchiveKeys.ActivityLogger _Log;

        public DatabaseBackupRunner(IFileEntryInfo a, IFileEntryOperations b)
        {
            _Backup = b;
            _Maintance = a;
            _Log = ArchiveCommon.LogManager.GetLogger("DatabaseBackup");
        }

        public void RunBackup()
        {
            // Runs before the state check, so stale backups are removed even when a later step
            // fails; RemoveOldBackups swallows its own exceptions.
            RemoveOldBackups(_Maintance);

            if (!CheckDatabaseState(_Maintance))
            {
                throw new BackupStepException("Failed to check database state on file " + _Maintance.Name);
            }

            if (!CreateDatabaseBackup(_Maintance))
            {
                throw new BackupStepException("Failed to backup database file " + _Maintance.Name);
            }
        }

        private void RemoveOldBackups(IFileEntryInfo a)
        {
            try
            {
                _Backup.DeleteStaleBackups(a);
            }
            catch (Exception ex)
            {
                _Log.LogErrorFormat(ex, "Error occured during old backups remove " + a.Name);
            }
        }

        /// <summary>
        /// Returns false only when IsHidden reports true or when a DatabaseBackupException cannot
        /// be repaired; any other exception is logged and the method still returns true.
        /// </summary>
        private bool CheckDatabaseState(IFileEntryInfo a)
        {
            try
            {
                var needRecover = _Backup.IsHidden(a);

                if (needRecover)
                {
                    _Log.LogInfo("Check database files completed.The file needs recovery: " + a.Name);

                    return false;
                }

                return true;
            }
            catch (DatabaseBackupException ex)
            {
                _Log.LogErrorFormat(ex, string.Format("State corrupted for file {0} : {1}", a.Name, ex.ErrorType));

                var result = TryFixCorruptedState(a, ex);                

                _Log.LogTraceFormat(string.Format("File {0} restored from state {1} with result : {2}", a.Name, ex.ErrorType, result));

                if (!result)
                {
                    _Log.LogInfo("Check database files completed.The file needs recovery: " + a.Name);

                    return false;
                }
            }
            catch (Exception ex)
            {
                _Log.LogErrorFormat(ex, "An error occurred when checking the file " + a.Name);
            }

            // Reached only through the catch blocks, because the normal path has already returned.
            _Log.LogWarningFormatDefault("Check the database files completed successfully");

            return true;
        }

        private bool CreateDatabaseBackup(IFileEntryInfo a)
        {
            // An entry that is not encrypted skips every backup step and counts as success.
            if (a.IsEncrypted)
            {
                try
                {
                    BackupLevelFileBeforeBackup(a);

                    if (!CreateBackupLoggedFile(a))
                    {
                        return false;
                    }
                }
                catch (DatabaseBackupException ex)
                {
                    // WinApiError is not repaired: it propagates out of RunBackup instead of
                    // becoming a BackupStepException.
                    if (ex.ErrorType == BackupErrorType.WinApiError)
                    {
                        throw;
                    }

                    _Log.LogErrorFormat(ex, string.Format("State corrupted for file {0} : {1}", a.Name, ex.ErrorType));

                    var result = TryFixCorruptedState(a, ex);

                    _Log.LogTraceFormat(string.Format("File {0} restored from state {1} with result : {2}", a.Name, ex.ErrorType, result));

                    // After a successful repair the method falls through to return true, and the
                    // backup step is not run again.
                    if (!result)
                    {
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    _Log.LogErrorFormat(ex, "Could not execute a backup procedure for a file " + a.Name);

                    return false;
                }


            }

            return true;
        }

        private void BackupLevelFileBeforeBackup(IFileEntryInfo a)
        {
            if (a.IsCompressed) { a.CanShare(0); }

            // When CanOpen is false the method stops before DeleteStaleBackups, so the IsShared
            // branch is skipped too.
            if (!_Backup.CanOpen(a)) { return; }

            _Backup.DeleteStaleBackups(a);

            if (!a.IsShared) { return; }

            if (a.IsShared) { a.CanRead(0); }
        }

        private bool CreateBackupLoggedFile(IFileEntryInfo a)
        {
            var lastL0Date = a.GetModifiedTime();

            // The threshold passed to IsNextDayFinal is one day in milliseconds, 86,400,000, along
            // with the current UTC time and the entry's modified time.
            var needL0 = ArchiveCommon.TimeHelper.IsNextDayFinal(DateTime.UtcNow, lastL0Date, TimeSpan.FromDays(1).TotalMilliseconds, true);

            var countL = a.GetRevision();

            // Work is needed when GetVersion is below GetRevision or needL0 is set. For example,
            // version 3 with revision 5 goes ahead, while version 5 with revision 5 and needL0
            // false returns true at once.
            if (!(a.GetVersion() < countL | needL0))
            {
                return true;
            }

            _Backup.Activate(a, 0);

            a.CanShare(0);

            try
            {
                _Backup.Deactivate(a, 0);
            }
            catch (Exception)
            {
                // If Deactivate throws, CanWrite(0) runs before the exception is rethrown to
                // CreateDatabaseBackup.
                a.CanWrite(0);

                throw;
            }
            
            // A false IsReadOnly after deactivation makes this step return false, which RunBackup
            // turns into BackupStepException.
            if (!_Backup.IsReadOnly(a))
            {
                a.CanWrite(0);

                a.CanShare(0);

                return false;
            }

            a.CanShare(0);

            return true;
        }



        /// <summary>
        /// Two error types can be repaired. LevelMissing returns whatever HasChildren reports, and
        /// DeltaMissing returns true once Unlock completes. Every other type, and any exception
        /// during repair, gives false.
        /// </summary>
        private bool TryFixCorruptedState(IFileEntryInfo a, DatabaseBackupException ex)
        {
            if (ex.ErrorType == BackupErrorType.LevelMissing)
            {
                try
                {
                    return a.HasChildren();
                }
                catch (Exception ex1)
                {
                    _Log.LogErrorFormat(ex1, "Failed to restore state for file " + a.Name);

                    return false;
                }

            }

            if (ex.ErrorType == BackupErrorType.DeltaMissing)
            {
                try
                {
                    _Backup.Unlock(a, 0);
                    return true;
                }
                catch (Exception ex1)
                {
                    _Log.LogErrorFormat(ex1, "Failed to restore state for file " + a.Name);

                    return false;
                }
            }

            return false;
        }
    }
}
