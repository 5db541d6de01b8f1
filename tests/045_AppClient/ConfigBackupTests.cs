using System;
using System.IO;
using System.Linq;
using App.Client;
using Gardalor;
using Gardalor.Config;
using Xunit;

namespace Tests.VideoServer
{
    [Collection("ServerPaths")]
    public class ConfigBackupTests
    {
        [Fact]
        public void ConfigsAreCopiedToTheLocalFolderAndEachNormalFixedArchiveDriveAndUndatedOldFoldersArePruned()
        {
            var dataDirectory = AppServices.ServerPaths.DataDirectory;
            var root = Path.Combine(Path.GetTempPath(), "045backup" + Guid.NewGuid().ToString("N"));
            AppServices.ServerPaths.DataDirectory = Path.Combine(root, "data");
            try
            {
                Directory.CreateDirectory(AppServices.ServerPaths.GetConfigDirectory());
                File.WriteAllText(Path.Combine(AppServices.ServerPaths.GetConfigDirectory(), "Channels.xml"), "<channels/>");
                var drive = Path.Combine(root, "drive");
                Directory.CreateDirectory(Path.Combine(drive, "arch"));
                File.WriteAllText(Path.Combine(drive, "arch", "ArchiveLogicDrive.xml"), "<drive/>");
                var removable = Path.Combine(root, "usb");
                Directory.CreateDirectory(removable);
                File.WriteAllText(Path.Combine(removable, "ArchiveLogicDrive.xml"), "<usb/>");
                var local = AppServices.ServerPaths.bDoiuUwDld();
                Directory.CreateDirectory(Path.Combine(local, "junk"));
                Directory.CreateDirectory(Path.Combine(local, "2020-01-01 00.00.00.000"));
                var settings = new ServerSettings();
                settings.archiveDrivesList.Add(new ArchiveDriveSettings { DriveName = drive, Path = "arch", DriveStatus = ArchiveDriveStatus.Normal });
                settings.archiveDrivesList.Add(new ArchiveDriveSettings { DriveName = removable, Path = "", DriveStatus = ArchiveDriveStatus.Normal, DriveType = DriveType.Removable });
                var serverId = Guid.NewGuid();

                new ConfigBackupService().BackupConfigs(serverId, settings);

                // local folder: one new backup beside the kept dated one; the undated folder is gone
                var backups = Directory.GetDirectories(local).Select(Path.GetFileName).OrderBy(x => x).ToList();
                Assert.Equal(2, backups.Count);
                Assert.Equal("2020-01-01 00.00.00.000", backups[0]);
                var backup = Path.Combine(local, backups[1], serverId.ToString("N"));
                Assert.True(File.Exists(Path.Combine(backup, "ServerConfigs", "Channels.xml")));
                // the logic-drive configs of both Normal drives are kept, numbered by drive
                Assert.Equal("<drive/>", File.ReadAllText(Path.Combine(backup, "LogicDrives", "ArchiveLogicDrive0.xml")));
                Assert.Equal("<usb/>", File.ReadAllText(Path.Combine(backup, "LogicDrives", "ArchiveLogicDrive1.xml")));
                // a copy goes to the fixed drive only
                Assert.Single(Directory.GetDirectories(Path.Combine(drive, "arch", "ConfigsBackups")));
                Assert.False(Directory.Exists(Path.Combine(removable, "ConfigsBackups")));
            }
            finally
            {
                AppServices.ServerPaths.DataDirectory = dataDirectory;
            }
        }
    }
}
