/*
 * Finds the drive for a path and lists local drives usable for storage. GetDriveForPath and
 * GetLocalDrives defer straight to DriveInfo on Windows. Elsewhere, drives from
 * DriveInfo.GetDrives are filtered by excluded mount points and by the output of findmnt, which
 * RunFindmnt collects and ParseLogicalDrives reduces to mount targets. GetLargestDrive builds on
 * GetLocalDrives. GrantFolderAccess creates a folder and opens its permissions with chmod, and the
 * network-drive members throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Gardalor.Config;
using Gardalor.Util;
using m7PtxAxH3O98Jrwsbct;

namespace ActiveDirectoryAuth
{
    internal class DriveLocator : IDriveLocator
    {
        /// <summary>
        /// Root and /boot are never returned on non-Windows systems, so a path that lies only under
        /// root finds no drive.
        /// </summary>
        private readonly List<string> excludedMountPoints = new List<string>
        {
            "/",
            "/boot"
        };

        /// <summary>
        /// Only mounts whose findmnt FSTYPE is in this list count as local drives, and matching is
        /// exact and case-sensitive.
        /// </summary>
        private readonly List<string> supportedFileSystems = new List<string>
        {
            "ext2",
            "ext3",
            "ext4",
            "btrfs",
            "reiserfs",
            "ntfs",
            "fuseblk"
        };

        /// <summary>
        /// Expects TARGET, SOURCE and FSTYPE in that order on one findmnt -P line. SOURCE must
        /// start with /dev/, so mounts without a device path do not match.
        /// </summary>
        private readonly Regex findmntLineRegex = new Regex("TARGET=\"(?<TARGET>.*?)\".*SOURCE=\"(?<SOURCE>/dev/.*?)\".*FSTYPE=\"(?<FSTYPE>.*?)\"",  RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);

        public DriveInfo GetDriveForPath(string path)
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                return new DriveInfo(path);

            if (path == null)
                throw new ArgumentNullException("path");

            // Longer mount names are tried first so the deepest mount wins: for /mnt/data/db/file
            // with drives /mnt/data and /mnt/data/db, /mnt/data/db is returned.
            foreach (var drive in DriveInfo.GetDrives().OrderByDescending(d => d.Name.Length))
            {
                if (excludedMountPoints.Contains(drive.Name))
                    continue;

                if (path.StartsWith(drive.Name, StringComparison.InvariantCulture))
                    return drive;
            }

            // Reached when no non-excluded mount name is a prefix of the path.
            throw new DriveNotFoundException("The disk not found on the specified path: " + path);
        }

        public DriveInfo GetLargestDrive()
        {
            // Keeps the drives that pass DriveHelper.utW3C2Jp5qs with 60000, then takes the one
            // with the largest TotalSize.
            var largest = GetLocalDrives()
                .Where(drive => DriveHelper.utW3C2Jp5qs(drive, 60000))
                .OrderByDescending(drive => drive.TotalSize)
                .FirstOrDefault();

            // Null when no drive qualifies or the largest is under 1073741824 bytes (1 GiB).
            return largest == null || largest.TotalSize < 1073741824L ? null : largest;
        }

        public IEnumerable<DriveInfo> GetLocalDrives()
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                return DriveInfo.GetDrives();

            var drives = DriveInfo.GetDrives();

            var findmntParecedOutput = RunFindmnt();
            var logikalDrives = ParseLogicalDrives(findmntParecedOutput);
            var result = new List<DriveInfo>();

            foreach (var drive in drives)
            {
                if (excludedMountPoints.Contains(drive.Name))
                    continue;

                // A drive is kept only when findmnt lists its name as a target on a supported,
                // non-loop device and it reports a non-zero size.
                if (logikalDrives.Contains(drive.Name) && drive.TotalSize > 0)
                    result.Add(drive);
            }

            return result;
        }

        public void Refresh()
        {
        }

        public string GetDriveLabel(string path)
        {
            return "";
        }

        public bool MountNetworkDrive(ServerCore.NetworkDriveSettings netDrive, bool bN)
        {
            throw new NotSupportedException();
        }

        public bool Kcp5HromU7m(ServerCore.NetworkDriveSettings netDrive)
        {
            throw new NotSupportedException();
        }

        public void GrantFolderAccess(string path)
        {
            // Creates the folder first so chmod has a target; an existing folder is left as it is.
            Directory.CreateDirectory(path);
            string output;
            // Backslashes and double quotes in the path are escaped so it stays one quoted
            // argument, and the call waits up to two minutes.
            var launched = ProcessHelper.LaunchProgrammSilentlyAndReadOutput("chmod", "-R 777 \"" + path.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"", 2 * 60 * 1000, out output);
            // Only a failed launch is logged, together with whatever output was read.
            if (!launched)
                AppLog.tVbRvDa778(string.Format("GrantFolderAccessForFirebird: res={0}, output={1}", launched, output));
        }

        private static string[] RunFindmnt()
        {
            string output;
            ProcessHelper.LaunchProgrammSilentlyAndReadOutput("findmnt", "-P", 2 * 60 * 1000, out output);
            // findmnt -P prints one mount per line as KEY="value" pairs; empty lines are dropped.
            return output.Split(new[] {Environment.NewLine}, StringSplitOptions.RemoveEmptyEntries);
        }

        private List<string> ParseLogicalDrives(IEnumerable<string> findmntLines)
        {
            var result = new List<string>();
            foreach (var line in findmntLines)
            {
                var match = findmntLineRegex.Match(line);

                // Lines that do not parse and sources on loop devices are skipped.
                if (!match.Success || match.Groups["SOURCE"].Value.Contains("loop"))
                    continue;

                var fsType = match.Groups["FSTYPE"].Value;
                if (!supportedFileSystems.Contains(fsType))
                    continue;

                var target = match.Groups["TARGET"].Value;

                result.Add(target);
            }

            return result;
        }
    }
}
