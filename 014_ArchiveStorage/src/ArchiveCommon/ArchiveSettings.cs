using System;
using System.Collections.Concurrent;
using System.IO;

namespace ArchiveCommon
{
    /// <summary>
    /// Settings of the archive that come from the machine: the drives and where the Firebird
    /// tools are (FirebirdToolsFolder, by default the program's setting of that name; empty means
    /// the given default folder).
    /// </summary>
    public class ArchiveSettings
    {
        private readonly ConcurrentDictionary<string, DateTime> directoriesToWait = new ConcurrentDictionary<string, DateTime>(StringComparer.OrdinalIgnoreCase);

        public string FirebirdToolsFolder { get; set; } = System.Configuration.ConfigurationManager.AppSettings["FirebirdToolsFolder"];

        /// <summary>
        /// The Firebird server's service, restarted before the databases are restored from their
        /// backups (the program's setting FirebirdServiceName; by default the Windows service).
        /// </summary>
        public string FirebirdServiceName { get; set; } = System.Configuration.ConfigurationManager.AppSettings["FirebirdServiceName"] ?? "FirebirdServerDefaultInstance";

        /// <summary>
        /// Where there is no such service (Linux): the command that restarts the Firebird server and
        /// ends once it runs again, e.g. "systemctl restart firebird3.0" (the program's setting
        /// FirebirdRestartCommand, run by /bin/sh; empty: the service above).
        /// </summary>
        public string FirebirdRestartCommand { get; set; } = System.Configuration.ConfigurationManager.AppSettings["FirebirdRestartCommand"];

        public virtual DriveInfo[] GetDrives() => DriveInfo.GetDrives();

        /// <summary>
        /// The drive that holds the path.
        /// </summary>
        public virtual DriveInfo GetDriveInfo(string path)
        {
            string full = Path.GetFullPath(path);
            DriveInfo best = null;
            foreach (var drive in GetDrives())
            {
                string root = drive.RootDirectory.FullName;
                if (full.StartsWith(root, StringComparison.OrdinalIgnoreCase) && (best == null || root.Length > best.RootDirectory.FullName.Length))
                    best = drive;
            }
            return best ?? new DriveInfo(Path.GetPathRoot(full));
        }

        /// <summary>
        /// A folder the databases need that does not exist yet: it is created; when that fails (a
        /// drive not mounted) it is remembered so that it can be checked again.
        /// </summary>
        public void AddDirectoryToWait(string directory)
        {
            if (string.IsNullOrEmpty(directory))
                return;
            try
            {
                Directory.CreateDirectory(directory);
                directoriesToWait.TryRemove(directory, out _);
            }
            catch (IOException)
            {
                directoriesToWait[directory] = DateTime.UtcNow;
            }
            catch (UnauthorizedAccessException)
            {
                directoriesToWait[directory] = DateTime.UtcNow;
            }
        }

        public string[] GetDirectoriesToWait()
        {
            var result = new string[directoriesToWait.Count];
            directoriesToWait.Keys.CopyTo(result, 0);
            return result;
        }

        /// <summary>
        /// The path of a Firebird tool (nbackup, gbak, gfix) in the tools folder.
        /// </summary>
        public string GetToolPath(string defaultFolder, string tool)
        {
            string folder = string.IsNullOrEmpty(FirebirdToolsFolder) ? defaultFolder : FirebirdToolsFolder;
            string name = Path.DirectorySeparatorChar == '\\' ? tool + ".exe" : tool;
            return Path.Combine(folder, name);
        }

        public string GetNbackupPath(string defaultFolder) => GetToolPath(defaultFolder, "nbackup");
    }
}
