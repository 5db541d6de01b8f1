/*
 * Copies the face database file to a sibling file named with a UTC timestamp and reports success
 * as a boolean, logging either outcome. The source path comes from the committed settings when the
 * general settings are marked dedicated, otherwise from the current settings.
 */
using System;
using System.IO;
using Diagnostics2;
using FaceRecognition.Settings;

namespace FaceStorage
{
    /// <summary>
    /// Logic related with database backuping
    /// </summary>
    public static class DatabaseBackup
    {
        /// <summary>
        /// Backup database
        /// </summary>
        public static bool BackupDatabase(GeneralSettings settings, CacheOptions conn)
        {
            try
            {
                var databasePath = GetDatabaseFilePath(settings, conn);

                var destinationFile = $"{databasePath}.{DateTime.UtcNow:yyyy-MM-dd_hh-mm-ss}.backup";
                // File.Copy does not overwrite, so an existing backup with the same name throws;
                // the catch below then logs it and returns false.
                File.Copy(databasePath, destinationFile);

                ErrorLogger.AddDebugMessage("Saved face database backup: " + destinationFile);
                return true;
            }
            catch(Exception e)
            {
                ErrorLogger.AddErrorException(e, "Failed to backup face database");
                return false;
            }
        }

        private static  string GetDatabaseFilePath(GeneralSettings generalSettings, CacheOptions conn)
        {
            if (generalSettings.IsDedicated)
            {
                return conn.CommittedSettings.DatabasePath;
            }

            return conn.CurrentSettings.DatabasePath;
        }
    }
}
