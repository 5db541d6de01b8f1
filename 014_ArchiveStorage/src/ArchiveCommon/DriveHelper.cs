using System;
using System.IO;
using System.Threading.Tasks;

namespace ArchiveCommon
{
    public static class DriveHelper
    {
        /// <summary>
        /// True when the drive answers as ready within the timeout (a network or removable drive
        /// may hang).
        /// </summary>
        public static bool IsReady(DriveInfo drive, int timeoutMs)
        {
            if (drive == null)
                return false;
            var check = Task.Run(() => drive.IsReady);
            return check.Wait(timeoutMs) && check.Result;
        }

        public static bool IsDriveReady(DriveInfo drive, int timeoutMs) => IsReady(drive, timeoutMs);
    }
}
