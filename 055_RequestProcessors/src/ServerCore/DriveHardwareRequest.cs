using System;

namespace ServerCore
{
    /// <summary>Reads the system disk's state, or formats a drive.</summary>
    [Serializable]
    public class DriveHardwareRequest : ServerRequest
    {
        public enum SetDriveHardwaresAction
        {
            GetSystemDiskState,
            FormatSystemDrive
        }

        public SetDriveHardwaresAction Action { get; set; }
        public string DriveName { get; set; }
    }
}
