/*
 * Builds the full path of a plate database file. A dedicated server uses a fixed root chosen by OS
 * type, and any other setup uses a Databases folder under the folder returned by
 * AppDirectories.VYY5gSV35FX(); the file name carries the auth type as a prefix.
 */
using AutoVPRSPlugin;
using System;
using System.IO;
using PlateRecognition.Settings;

namespace PlateDatabase
{
    internal static class DatabasePaths
    {
        public static string BuildDatabasePath(GeneralSettings serverSettings, string serverName, string authType)
        {
            var plateDataFolders = serverSettings.IsDedicated
                ? serverSettings.OSType switch
                {
                    OSType.Windows => "c:/",
                    OSType.Linux => "/opt/RemoteAutoDb/",
                    _ => throw new ArgumentOutOfRangeException(nameof(serverSettings.OSType)),
                }
                : Path.Combine(AppEnvironment.LogHelper.AppDirectories.VYY5gSV35FX(), "Databases");
            var databaseFile = BuildFileName(serverName, authType);
            return Path.Combine(plateDataFolders, databaseFile);
        }

        /// <summary>
        /// For a dedicated Linux server with serverName "main" and authType "A" the path is
        /// "/opt/RemoteAutoDb/A_main"; a null or empty authType gives "/opt/RemoteAutoDb/main".
        /// </summary>
        private static string BuildFileName(string serverName, string authType) => string.IsNullOrEmpty(authType)
            ? serverName
            : $"{authType}_{serverName}";
    }
}
