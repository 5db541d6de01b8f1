using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System;
using System.IO;
using System.Threading;

namespace ServerCore
{
    /// <summary>The system disk: its state (the drive the server runs from); formatting is the appliance's, refused here.</summary>
    public class DriveService
    {
        public SystemDiskState GetSystemDiskState()
        {
            var drive = new DriveEnumerator().GetDriveInfo(AppDomain.CurrentDomain.BaseDirectory);
            var ready = drive.IsReady;
            return new SystemDiskState
            {
                DriveName = drive.Name,
                IsReady = ready,
                TotalSizeMb = ready ? drive.TotalSize / 1024 / 1024 : 0,
                FreeSpaceMb = ready ? drive.TotalFreeSpace / 1024 / 1024 : 0
            };
        }

        public void FormatDrive(string driveName, CancellationToken cancellationToken)
        {
            throw new NotSupportedException("Formatting drive " + driveName + " is not supported on this platform.");
        }
    }

    /// <summary>The system disk's state as the drive hardware request answers it.</summary>
    [Serializable]
    public class SystemDiskState
    {
        public string DriveName { get; set; }
        public bool IsReady { get; set; }
        public long TotalSizeMb { get; set; }
        public long FreeSpaceMb { get; set; }
    }
}
