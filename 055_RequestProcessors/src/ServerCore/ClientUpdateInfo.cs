using System;
using System.IO;
using System.Linq;

namespace ServerCore
{
    /// <summary>What a client update package is for.</summary>
    public enum AutoUpdateType
    {
        EXTERNAL_EXE_PACK,
        OS
    }

    /// <summary>How much a client update holds.</summary>
    public enum AutoUpdateLevels
    {
        EXE,
        PACK,
        Release
    }

    public enum AutoUpdateStatus
    {
        UpToDate,
        UpdateAvailable
    }

    /// <summary>One kind of client update package: what for, how much, which bitness.</summary>
    [Serializable]
    public class UpdateType
    {
        public AutoUpdateLevels UpdateLevel { get; set; }
        public bool Is64Bit { get; set; }
        public AutoUpdateType UpdateTargetType { get; set; }

        /// <summary>The package's file name, e.g. OS_Release_x64.zip.</summary>
        public string GetFileName() => UpdateTargetType + "_" + UpdateLevel + "_" + (Is64Bit ? "x64" : "x86") + ".zip";
    }

    [Serializable]
    public class AutoUpdateStatusResponse
    {
        public AutoUpdateStatusResponse(AutoUpdateStatus status)
        {
            Status = status;
        }

        public AutoUpdateStatus Status { get; }
    }

    /// <summary>
    /// The client updates this server offers, from its client-update folder: the updater program, the
    /// update description, the packages (one file per UpdateType) and version.txt, whose first line is the
    /// client version the packages bring and whose second line is the oldest client version still allowed.
    /// </summary>
    public static class ClientUpdateInfo
    {
        public const string UpdaterFileName = "Updater.exe";
        public const string DescriptionFileName = "UpdateDescription.xml";
        public const string VersionFileName = "version.txt";

        /// <summary>Where the client updates lie (set by the host; under the server's data folder by default).</summary>
        public static string UpdateDirectory { get; set; } = Path.Combine(AppServices.ServerPaths.DataDirectory, "ClientUpdates");

        public static bool IsUpdaterAvailable(string updaterName) =>
            File.Exists(Path.Combine(UpdateDirectory, string.IsNullOrEmpty(updaterName) ? UpdaterFileName : updaterName));

        public static bool IsUpdateDescriptionAvailable() => File.Exists(Path.Combine(UpdateDirectory, DescriptionFileName));

        public static bool IsUpdateAvailable(UpdateType updateType) => GetUpdateFilePath(updateType) != null;

        public static bool HasUpdate(UpdateType updateType) => IsUpdateAvailable(updateType);

        /// <summary>The package file for the update kind, or null when there is none.</summary>
        public static string GetUpdateFilePath(UpdateType updateType)
        {
            if (updateType == null)
                return null;
            var path = Path.Combine(UpdateDirectory, updateType.GetFileName());
            return File.Exists(path) ? path : null;
        }

        /// <summary>The client version the packages bring (0.0 when none is given).</summary>
        public static Version GetClientVersionForUpdate() => ReadVersion(0);

        /// <summary>A client older than the oldest allowed version must update before it may connect.</summary>
        public static bool IsUpdateRequired(string clientVersion) =>
            Version.TryParse(clientVersion, out var version) && version < ReadVersion(1);

        /// <summary>A client older than the version the packages bring can update.</summary>
        public static bool IsClientOutdated(string clientVersion) =>
            Version.TryParse(clientVersion, out var version) && version < GetClientVersionForUpdate();

        private static Version ReadVersion(int line)
        {
            var path = Path.Combine(UpdateDirectory, VersionFileName);
            if (!File.Exists(path))
                return new Version(0, 0);
            var text = File.ReadAllLines(path).Skip(line).FirstOrDefault();
            return Version.TryParse(text?.Trim(), out var version) ? version : new Version(0, 0);
        }
    }
}
