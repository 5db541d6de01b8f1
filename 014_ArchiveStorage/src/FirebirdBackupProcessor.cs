/*
 * Drives an external Firebird command-line tool to back up, restore, unlock and fix database
 * files; each operation builds an argument list and runs it through RunProcess. Activate picks a
 * full or incremental backup from GetVersion, Deactivate restores from the file list returned by
 * GetTags, and Exists chains a backup and a restore, then checks the result with IsReadOnly.
 * RunProcess quotes the arguments, reads both output streams while the tool runs, and enforces the
 * timeout. A nonzero exit code becomes a DatabaseBackupException. The tool path is resolved once
 * and cached in gbakPath, and every operation uses it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace ArchiveStorage
{
    /// <summary>
    /// Database file backup manager.
    /// </summary>
    internal class FirebirdBackupProcessor : BackupTaskBase
    {
        public FirebirdBackupProcessor(ILogicDriveService logicDriveService, Gardalor.Archiving.ArchiveConfig archiveConfig, ArchiveCommon.ArchiveSettings storage)
            : base(logicDriveService, archiveConfig)
        {
            this.storageConfig = storage;
        }

        /// <summary>
        /// Create database file backup.
        /// </summary>
        public override void Activate(IFileEntryInfo file, int timeOnFix = 0)
        {
            // Files for which IsEncrypted is false are skipped silently; nothing is backed up for
            // them.
            if(!file.IsEncrypted)
            {
                return;
            }

            try
            {
                // A version above 100 takes a full level 0 backup (101 gives a full backup), while
                // version 3 gives an incremental backup at level 3.
                if(file.GetVersion() > 100)
                {
                    CreateFullBackup(file, timeOnFix);
                    return;
                }

                CreateIncrementalBackup(file, timeOnFix);
            }
            catch(Exception ex)
            {
                logger.Error(ex, $"Failed to create a backup file {file.Name}");
                throw;
            }
        }

        private void CreateIncrementalBackup(IFileEntryInfo file, int timeOnFix)
        {
            string sourceFilePath = file.GetNextLevelPath();
            logger.Debug($"We make backup file {file.Name} ==> {sourceFilePath}");

            // The level comes out equal to GetVersion: GetLastBackupLevel returns version - 1 and
            // one is added back.
            int backupLevel = GetLastBackupLevel(file) + 1;
            var backupFileExtension = file.GetNextLevelPath();
            List<string> backupArguments = BuildBackupArguments(file, backupFileExtension, backupLevel);
            string gbakPath = GetToolPath();

            RunProcess(gbakPath, backupArguments, timeOnFix);
        }

        private void CreateFullBackup(IFileEntryInfo file, int timeOnFix)
        {
            int backupLevel = 0;
            // The tool writes to a temporary name first, so the final path only ever receives a
            // finished backup.
            string fileBackupPath = file.Name + ".temp";

            logger.Debug($"We make backup file {file.Name} ==> {fileBackupPath}");

            var backupArguments = BuildBackupArguments(file, fileBackupPath, backupLevel);
            var gbakPath = GetToolPath();

            RunProcess(gbakPath, backupArguments, timeOnFix);

            // HasChildren runs before GetNextLevelPath is read, so the target path is taken after
            // that call. File.Move throws if a file already exists at the target.
            file.HasChildren();

            string backupFilePath = file.GetNextLevelPath();
            File.Move(fileBackupPath, backupFilePath);
        }

        /// <summary>
        /// Restore database file.
        /// </summary>
        public override void Deactivate(IFileEntryInfo file, int timeOnFix = 0)
        {
            try
            {
                // backupPath is only logged; the restore reads its inputs from GetTags inside
                // BuildRestoreArguments.
                string backupPath = file.GetMimeType();

                logger.Debug($"We restore the file {file.Owner} <== {backupPath}");

                List<string> gbakArguments = BuildRestoreArguments(file);
                string gbakPath = GetToolPath();

                RunProcess(gbakPath, gbakArguments, timeOnFix);
                // After the tool exits, a fixed 2 s pause follows, and timeOnFix does not cover
                // it.
                System.Threading.Thread.Sleep(2000);                
            }
            catch(Exception ex)
            {
                logger.Error(ex, $"Could not restore the file {file.Owner}");
                throw;
            }
        }

        /// <summary>
        /// Finalize the recovery of the file.
        /// </summary>
        public override bool Exists(IFileEntryInfo file)
        {
            file.CanWrite(0);
            // No timeout is passed, so this backup and the restore below wait for the tool without
            // a time limit.
            Activate(file);

            // CanShare(0) is called here only for compressed files; it is called again
            // unconditionally before returning.
            if(file.IsCompressed)
            {
                file.CanShare(0);
            }

            try
            {
                Deactivate(file);
            }
            catch(Exception)
            {
                // If the restore throws, CanWrite(0) runs again before rethrowing; an exception
                // from Activate above propagates without this step.
                file.CanWrite(0);
                throw;
            }

            // The IsReadOnly result is the return value; when it is false, CanWrite(0) is called
            // once more first.
            var result = IsReadOnly(file);

            if(!result)
            {
                file.CanWrite(0);
            }

            file.CanShare(0);
            return result;
        }

        /// <summary>
        /// Database file unlock.
        /// </summary>
        public override void ReleaseLock(IFileEntryInfo file, int timeOnFix = 0)
        {
            try
            {
                logger.Debug($"Unlocking file {file.Name}");
                // Unlock arguments are -U user -P password -N name.
                List<string> gfixArguments = BuildUnlockArguments(file);
                var gfixPath = GetToolPath();
                RunProcess(gfixPath, gfixArguments, timeOnFix);
            }
            catch(Exception ex)
            {
                logger.Error(ex, $"File unlock failed: {file.Owner}");
                throw;
            }
        }

        /// <summary>
        /// Fixate database file.
        /// </summary>
        public override void Unlock(IFileEntryInfo file, int timeOnFix = 0)
        {
            try
            {
                logger.Debug($"Fixating file {file.Name}");
                // Unlike the other argument lists, the -F call carries no user or password.
                List<string> gfixArguments = BuildFixupArguments(file);
                var gfixPath = GetToolPath();
                RunProcess(gfixPath, gfixArguments, timeOnFix);
            }
            catch(Exception ex)
            {
                logger.Error(ex, $"File fixate failed {file.Owner}");
                throw;
            }
        }

        private List<string> BuildBackupArguments(IFileEntryInfo file, string path, int backupLevel)
        {
            var user = config.FirebirdConfig.User;
            var password = config.FirebirdConfig.Password;

            List<string> arguments = new List<string>();
            arguments.Add("-B");
            arguments.Add(backupLevel.ToString());
            arguments.Add(file.Name);
            arguments.Add(path);

            logger.Debug(string.Format("Backup parameters formed: {0}", string.Join(" ", arguments)));

            // The credentials are prepended only after the debug line, so they never appear in the
            // log. Final order: -U user -P password -B level name path.
            arguments.InsertRange(0, new[] { "-U", user, "-P", password });
            return arguments;
        }

        private List<string> BuildRestoreArguments(IFileEntryInfo file)
        {
            var user = config.FirebirdConfig.User;
            var password = config.FirebirdConfig.Password;

            List<string> arguments = new List<string>();

            arguments.Add("-R");
            arguments.Add(file.Owner);

            var filesForRecovery = file.GetTags();
            // Backup files are passed to the tool in the order CompareBackupFiles gives, after the
            // -R name.
            filesForRecovery.Sort(CompareBackupFiles);

            foreach(var pathToFile in filesForRecovery)
            {
                arguments.Add(pathToFile);
            }

            logger.Debug(string.Format("Recovery parameters are formed: {0}", string.Join(" ", arguments)));

            arguments.InsertRange(0, new[] { "-U", user, "-P", password });
            return arguments;
        }

        private List<string> BuildUnlockArguments(IFileEntryInfo file)
        {
            var user = config.FirebirdConfig.User;
            var password = config.FirebirdConfig.Password;

            List<string> arguments = new List<string>();
            arguments.Add("-N");
            arguments.Add(file.Name);

            logger.Debug(string.Format("Unlock options formed: {0}", string.Join(" ", arguments)));

            arguments.InsertRange(0, new[] { "-U", user, "-P", password });
            return arguments;
        }

        private List<string> BuildFixupArguments(IFileEntryInfo file)
        {
            List<string> arguments = new List<string>();
            arguments.Add("-F");
            arguments.Add(file.Name);

            logger.Debug($"Unlock options formed: {string.Join(" ", arguments)}");

            return arguments;
        }

        private int CompareBackupFiles(string a, string b)
        {
            // Shorter names sort first, then a case-insensitive comparison: "db.10", "db.2",
            // "db.1" become "db.1", "db.2", "db.10".
            if(a.Length > b.Length)
            {
                return 1;
            }

            if(a.Length < b.Length)
            {
                return -1;
            }

            return string.Compare(a, b, true);
        }

        private int GetLastBackupLevel(IFileEntryInfo file)
        {
            // With GetVersion 0 this gives -1, so the incremental level becomes 0.
            return file.GetVersion() - 1;
        }

        private void RunProcess(string filePath, List<string> arguments, int timeOnFix)
        {
            // A negative timeout is rejected before any process starts; 0 is valid and means wait
            // without a limit.
            if(timeOnFix < 0)
            {
                throw new ArgumentException("Timeout can not be negative");
            }

            var startInfo = new ProcessStartInfo(filePath)
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                CreateNoWindow = true
            };

            foreach(var argument in arguments)
            {
                // Null arguments become empty strings; each one is quoted on the command line.
                startInfo.Arguments += (startInfo.Arguments.Length > 0 ? " " : "") + "\"" + (argument ?? string.Empty).Replace("\"", "\\\"") + "\"";
            }

            using(var process = new Process
            {
                StartInfo = startInfo
            })
            {
                process.Start();
                // Both reads start before the wait, and their results are only read after the exit
                // code is known.
                var outputTask = process.StandardOutput.ReadToEndAsync();
                var errorTask = process.StandardError.ReadToEndAsync();
                WaitForProcess(process, timeOnFix);

                // Output is drained while the tool runs, so a full pipe buffer cannot block it.
                if(process.ExitCode != 0)
                {
                    // The exception carries the tool's full standard output and error text
                    // together with the exit code.
                    throw new DatabaseBackupException(
                        string.Format("Process exited with error. ExitCode:{0}", process.ExitCode),
                        outputTask.Result, errorTask.Result);
                }
            }
        }

        private void WaitForProcess(Process process, int timeOnFix)
        {
            // Zero means an unbounded wait; any positive value is a limit in milliseconds.
            if(timeOnFix == 0)
            {
                process.WaitForExit();
                return;
            }

            // On timeout the process is killed, and the TimeoutException propagates to the
            // caller.
            if(!process.WaitForExit(timeOnFix))
            {
                process.Kill();
                throw new TimeoutException(string.Format("Failed to perform the process for the specified time {0} ms.",
                    timeOnFix));
            }
        }

        private string GetToolPath()
        {
            // Resolved once and cached. If GetNbackupPath returns null or an empty string, the
            // lookup is repeated on the next call.
            if(string.IsNullOrEmpty(gbakPath))
                gbakPath = storageConfig.GetNbackupPath(@"C:\Program Files\Firebird\Firebird_2_5\");

            return gbakPath;
        }

        private readonly ArchiveCommon.ArchiveSettings storageConfig;
        /// <summary>
        /// The empty start value is what makes the first GetToolPath call resolve the path.
        /// </summary>
        private string gbakPath = string.Empty;
    }
}
