using System;
using System.IO;

namespace Gardalor.Config
{
    /// <summary>
    /// A drive the server's settings give the archive: where (drive name and folder), how much of
    /// it (megabytes), what it is for, and the state the archive found it in.
    /// </summary>
    [Serializable]
    public partial class ArchiveDriveSettings
    {
        public Guid DriveId { get; set; }

        public string DriveName { get; set; }

        public string Path { get; set; }

        public DriveType DriveType { get; set; } = DriveType.Fixed;

        public int MaxArchiveSize { get; set; }

        public int MinFreeSpace { get; set; }

        public bool EnableArchiveOnDrive { get; set; } = true;

        public bool EnableDatabaseOnDrive { get; set; } = true;

        /// <summary>
        /// Recorded on when the other drives fail.
        /// </summary>
        public bool EmergencyDrive { get; set; }

        /// <summary>
        /// Keeps a second copy of what the other drives record.
        /// </summary>
        public bool DuplicateDrive { get; set; }

        public ArchiveDriveStatus DriveStatus { get; set; }
    }
}
