using System;
using System.IO;
using App.Client;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.ServerUpdate;
using Xunit;

namespace Tests.VideoServer
{
    [Collection("ServerPaths")]
    public class ServerUpdateTests
    {
        private static ServerType ThisServer(MelteRo.ServerEditions edition) => new ServerType
        {
            InstallationType = MelteRo.InstallationTypes.Application,
            OsType = Environment.OSVersion.Platform == PlatformID.Win32NT ? OSType.Windows : OSType.Debian,
            ServerEdition = edition,
            Platform = Environment.Is64BitProcess ? Platforms.x64 : Platforms.x86
        };

        private static void WritePackage(string folder, string version, MelteRo.ServerEditions edition)
        {
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "Update.xml"),
                new UpdatePackageMetadata { Version = version, ServerType = ThisServer(edition) }.ToXmlString());
        }

        /// <summary>
        /// The update info from the update folder (a package for this kind of server is
        /// offered, one for another edition is not), the version to roll back to from the backup one
        /// below the newest, the updater's exit code left from its last run, and an install without
        /// the updater program failing with its error.
        /// </summary>
        [Fact]
        public void UpdateInfoAndStateComeFromTheUpdateFolders()
        {
            var dataDirectory = AppServices.ServerPaths.DataDirectory;
            var root = Path.Combine(Path.GetTempPath(), "045update" + Guid.NewGuid().ToString("N"));
            AppServices.ServerPaths.DataDirectory = root;
            try
            {
                var config = new CommonConfig("");
                config.Servers.Add(new SecServer { Id = Guid.NewGuid(), Name = "S1" });
                var configPath = Path.Combine(root, "server.xml");
                Directory.CreateDirectory(root);
                SingleServerConfigReader.Save(new SingleServerConfig { Config = config }, configPath);
                WritePackage(Path.Combine(root, "UpdateFiles"), "9.9", MelteRo.ServerEditions.Free);
                WritePackage(Path.Combine(root, "UpdateBackups", "12_a_b_c"), "8.1", MelteRo.ServerEditions.Free);
                WritePackage(Path.Combine(root, "UpdateBackups", "11_a_b_c"), "8.0", MelteRo.ServerEditions.Free);
                File.WriteAllText(Path.Combine(root, "UpdaterExitCode"), "9");

                Func<ServerUpdater> create = () => new ServerUpdater(new SingleServerConfigReader(configPath), new ServerFlagHolder(), new AppServices.UpdateContext(),
                    new AppServices.UpdateConfig(), new InstallationTypeProvider(MelteRo.InstallationTypes.Application), null, null, null);
                var updater = create();
                var info = updater.GetUpdateInfo();
                Assert.Equal(ServerUpdateStates.NewUpdateDownloaded, info.ServerUpdateState);
                Assert.Equal("9.9", info.DownloadedUpdateVersion);
                Assert.Equal("S1", info.ServerName);
                Assert.Equal(ThisServer(MelteRo.ServerEditions.Free), info.ServerType);
                Assert.Equal("8.0", info.RevertVersion);
                Assert.True(info.IsRevertPossible);
                Assert.Equal(ServerUpdateErrors.InvalidSignatureOfDownloadedFile, info.Error);
                Assert.False(File.Exists(Path.Combine(root, "UpdaterExitCode")));

                Assert.Throws<FileNotFoundException>(() => updater.InstallUpdate());
                Assert.Equal(7, (int)updater.GetUpdateInfo().Error);

                // an empty exit code is dropped and counts as an internal error; the next start is clean
                File.WriteAllText(Path.Combine(root, "UpdaterExitCode"), "");
                Assert.Equal(ServerUpdateErrors.InternalError, create().GetUpdateInfo().Error);

                WritePackage(Path.Combine(root, "UpdateFiles"), "9.9", MelteRo.ServerEditions.Express);
                info = create().GetUpdateInfo();
                Assert.Equal(ServerUpdateStates.NoUpdate, info.ServerUpdateState);
                Assert.Equal("", info.DownloadedUpdateVersion);
                Assert.Equal(ServerUpdateErrors.SuccessfullyCompleted, info.Error);
            }
            finally
            {
                AppServices.ServerPaths.DataDirectory = dataDirectory;
                Directory.Delete(root, true);
            }
        }
    }
}
