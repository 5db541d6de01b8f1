using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ServerCore
{
    /// <summary>
    /// The drives of this machine: those ready for use, and the drive of a path. A network drive
    /// that is no longer configured is forgotten (Kcp5HromU7m).
    /// </summary>
    public class DriveEnumerator
    {
        private const int ReadyTimeoutMs = 60000;
        private readonly HashSet<string> forgottenNetworkDrives = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public IEnumerable<DriveInfo> GetAvailableDrives()
        {
            return DriveInfo.GetDrives()
                .Where(d => !forgottenNetworkDrives.Contains(d.Name) && DriveReadiness.IsReady(d, ReadyTimeoutMs))
                .ToList();
        }

        /// <summary>The drive that holds the path.</summary>
        public DriveInfo GetDriveInfo(string path)
        {
            var root = Path.GetPathRoot(Path.GetFullPath(path));
            return DriveInfo.GetDrives()
                       .Where(d => root.StartsWith(d.Name, StringComparison.OrdinalIgnoreCase))
                       .OrderByDescending(d => d.Name.Length)
                       .FirstOrDefault()
                   ?? new DriveInfo(root);
        }

        /// <summary>The drives of this machine (mount points here).</summary>
        public DriveInfo[] GetDriveInfo() => DriveInfo.GetDrives();

        /// <summary>Creates the directory when it is missing and gives its drive.</summary>
        public DriveInfo PrepareDirectoryPath(string path)
        {
            Directory.CreateDirectory(path);
            return GetDriveInfo(path);
        }

        public void Kcp5HromU7m(NetworkDriveSettings drive)
        {
            if (!string.IsNullOrEmpty(drive?.DriveLetter))
                forgottenNetworkDrives.Add(drive.DriveLetter);
        }
    }
}
