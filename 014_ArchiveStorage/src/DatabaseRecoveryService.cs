/*
 * Restarts the Firebird server and then recovers each registered database file in turn. The
 * restart goes through a configured shell command when one is set, otherwise through the Windows
 * service controller, and a failed restart ends the run before any file is touched. Each
 * provider's InstanceName from the registry is turned into a file path by the backup manager, and
 * that path is handed to a FileRecoveryWorker together with an equal share of the overall timeout.
 * A timeout in any one file aborts the whole run with false, while other errors are only logged
 * and the loop moves on.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ArchiveStorage
{
    /// <summary>
    /// Class that works with databases
    /// for recovery in case they were corrupted
    /// </summary>
    internal class DatabaseRecoveryService
    {
        /// <summary>
        /// Construction Db backup
        /// </summary>
        /// <param name="databaseBackupManager">Manager for working with database backups</param>
        /// <param name="databaseRegistry">Registry of the databases to recover</param>
        public DatabaseRecoveryService(BackupTaskBase databaseBackupManager, FrameSourceRegistry databaseRegistry, ArchiveCommon.ArchiveSettings settings)
        {
            this.settings = settings;
            this.databaseRegistry = databaseRegistry;
            this.backupManager = databaseBackupManager;
            // Same logger name as FileRecoveryWorker, so both classes write to one log.
            this.logger = ArchiveCommon.LogManager.GetLogger("DatabaseBackup");
        }

        /// <summary>
        /// Run the file recovery procedure
        /// with an individual timeout for each file
        /// </summary>
        /// <param name="timeout">Timeout</param>
        /// <returns>Recovery result</returns>
        public bool RestoreDatabases(int timeout)
        {
            logger.Info("Start recovering database files");

            // Recovery needs a freshly restarted server, so a failed restart returns false and no
            // file is processed.
            if(!RestartFirebirdService())
            {
                return false;
            }

            // One entry per provider, duplicates included; these InstanceName values are the keys
            // later passed to TryGetPath.
            List<string> dbFileExtensions = databaseRegistry.GetAllProviders().Select(x => x.InstanceName).ToList();
            if(dbFileExtensions.Count == 0)
            {
                // An empty registry counts as success, and this return also keeps the division
                // below from ever using zero.
                return true;
            }

            // Integer division drops the remainder: a timeout of 10000 ms over 3 providers gives
            // 3333 ms each.
            int individualTimeout = timeout / dbFileExtensions.Count;
            foreach(var extension in dbFileExtensions)
            {
                try
                {
                    string dbFilePath;
                    // A file with no known path is skipped with a warning and does not change the
                    // result.
                    if(!backupManager.TryGetPath(extension, out dbFilePath))
                    {
                        logger.Warn("Db restore manager didn't find db file for restore.");
                        continue;
                    }

                    FileRecoveryWorker recoveryProcedure = new FileRecoveryWorker(
                        new BackupFile(dbFilePath), backupManager);
                    // Recover throws on failure, so reaching the next iteration without an
                    // exception means this file was handled.
                    recoveryProcedure.Recover(individualTimeout);
                }
                catch(TimeoutException)
                {
                    // Running out of time on one file stops the remaining files as well.
                    logger.Warn("NE managed to restore the database files during the timeout.");
                    return false;
                }
                catch(Exception ex)
                {
                    // Any other failure is logged per key and the loop continues, so the method
                    // can still return true afterwards.
                    logger.Error(ex, $"An error occurred when recovering files with extension {extension}");
                }
            }

            logger.Info("Restoring database files completed");
            return true;
        }

        /// <summary>
        /// Restart firebird service and await its completion with a timeout of 10 seconds.
        /// </summary>
        private bool RestartFirebirdService()
        {
            try
            {
                // A configured command replaces the service controller path completely; its result
                // is returned as is.
                if(!string.IsNullOrEmpty(settings.FirebirdRestartCommand))
                {
                    return RunRestartCommand(settings.FirebirdRestartCommand);
                }
                System.ServiceProcess.ServiceController firebirdService = 
                    new System.ServiceProcess.ServiceController(settings.FirebirdServiceName);
                // The service is stopped only if it is running, so an already stopped service goes
                // straight to Start.
                if(firebirdService.Status == System.ServiceProcess.ServiceControllerStatus.Running)
                {
                    firebirdService.Stop();
                    // Stop and start each wait up to 10 s, and WaitForStatus throws
                    // System.ServiceProcess.TimeoutException when the status is not reached, which
                    // the catch below turns into false.
                    firebirdService.WaitForStatus(System.ServiceProcess.ServiceControllerStatus.Stopped,
                        TimeSpan.FromSeconds(10));
                }

                firebirdService.Start();
                firebirdService.WaitForStatus(System.ServiceProcess.ServiceControllerStatus.Running,
                    TimeSpan.FromSeconds(10));
                return true;
            }
            catch(ArgumentException ex)
            {
                logger.Error(ex, "Failed to find a firebird service");
            }
            catch(System.ServiceProcess.TimeoutException ex)
            {
                logger.Error(ex, "Firebird service has not been restarted for allocated time.");
            }
            catch(Exception ex)
            {
                logger.Error(ex, "Failed to restart Firebird");
            }

            return false;
        }

        /// <summary>
        /// The restart as a command: it has the same 20 seconds the service gets to stop and start
        /// again, and succeeds when it ends with 0.
        /// </summary>
        private bool RunRestartCommand(string command)
        {
            // The command runs under /bin/sh -c inside double quotes, with each embedded double
            // quote escaped by a backslash.
            var startInfo = new System.Diagnostics.ProcessStartInfo("/bin/sh", "-c \"" + command.Replace("\"", "\\\"") + "\"") { UseShellExecute = false };
            using(var process = System.Diagnostics.Process.Start(startInfo))
            {
                // 20000 ms matches the two 10 s waits the service path allows; on expiry the shell
                // process is killed and false is returned.
                if(!process.WaitForExit(20000))
                {
                    process.Kill();
                    logger.Error("Firebird service has not been restarted for allocated time.");
                    return false;
                }
                // Only exit code 0 counts as a successful restart.
                if(process.ExitCode != 0)
                {
                    logger.Error($"Failed to restart Firebird: {command} ended with {process.ExitCode}");
                    return false;
                }
                return true;
            }
        }

        private readonly ArchiveCommon.ArchiveSettings settings;
        private readonly BackupTaskBase backupManager;
        private readonly FrameSourceRegistry databaseRegistry;
        private readonly ArchiveKeys.ActivityLogger logger;
    }
}
