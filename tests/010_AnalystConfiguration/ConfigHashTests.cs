extern alias a010;
using System;
using System.IO;
using a010::AnalystConfiguration;
using a010::AppEnvironment;
using a010::Gardalor.ClientServer.Videowall;
using Gardalor;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Xunit;

namespace Tests.AnalystConfiguration
{
    public class ConfigHashTests
    {
        static ConfigHashTests()
        {
            // The data paths are fixed when first read; they go under a folder of the test.
            AppPaths.DataPath = Path.Combine(Path.GetTempPath(), "gardalor-010-" + Guid.NewGuid().ToString("N"));
        }

        private class Store : IVideowallConfigStore
        {
            public CommonConfig Config;
            public void SaveCommonConfig(CommonConfig config) { Config = config; }
            public CommonConfig GetConfig() { return Config; }
            public CommonConfig GetCommonConfigCopy() { return a010::Gardalor.Config.ConfigDeepCopyExtensions.GetDeepCopy(Config); }
            public void SaveServerData(string username, byte[] data) { }
            public void SaveVideowallConfig(VideowallConfig videowallConfig) { }
            public VideowallConfig GetVideowallConfig() { return null; }
            public byte[] GetServerSnapshot(Guid serverId) { return null; }
        }

        private class Controller : a010::AnalystConfiguration.ICommonConfigController
        {
            public event Action<CommonConfigChangingEventArgs> CommonConfigChanging;
            public void Change() { CommonConfigChanging?.Invoke(null); }
        }

        private class ConfigWriter : a010::EventUtilities.ISingleServerConfigWriter
        {
            public Guid GetServerId() { return Guid.Empty; }
            public void SaveConfig(SingleServerConfig config) { }
            public void UpdateSingleServerConfigStorageServerUrl(SingleServerConfig config) { }
        }

        private class NoLicence : ILicenseParametersReader
        {
            public LicParams LicenseParameters => null;
            public LicenseInformation LicenseInformation => null;
        }

        private class Platform : IPlatformSettingsProvider
        {
            public ServerConfigurationInfo GetCurrentServerConfig() { return new ServerConfigurationInfo(); }
        }

        [Fact]
        public void UserConfigHashIsKeptUntilTheConfigChanges()
        {
            var config = new CommonConfig("hash");
            var server = new SecServer { Id = Guid.NewGuid(), Name = "srv", Ip = "127.0.0.1", Port = 8080 };
            config.Servers.Add(server);
            var group = new UserGroup { Id = Guid.NewGuid(), Name = "Operators", ForbiddenPlans = new System.Collections.Generic.List<Guid>() };
            config.UserGroups.Add(group);
            var user = new User { Id = Guid.NewGuid(), Name = "op", PassHash = "x", Group = group };
            config.Users.Add(user);
            var path = Path.Combine(Path.GetTempPath(), "hash010-" + Guid.NewGuid() + ".xml");
            SingleServerConfigReader.Save(new SingleServerConfig { Config = config }, path);
            var reader = new SingleServerConfigReader(path);
            var host = new ConfigServiceContainer(reader, new ConfigWriter(), new StorageManager(reader), new AppSettings(new NoLicence()), new Platform());
            host.Initialize(new Store { Config = config }, null);
            var controller = new Controller();
            var provider = new SynchronizedSingleUserConfigHashProvider(host, controller);
            provider.Initialize();
            try
            {
                var first = provider.GetUserConfigHash(user, "");
                Assert.Equal(32, first.HashString.Length);
                Assert.Equal(first.HashString, provider.GetUserConfigHash(user, "").HashString);

                // A config change drops the kept hashes; the same content hashes the same again.
                controller.Change();
                Assert.Equal(first.HashString, provider.GetUserConfigHash(user, "").HashString);

                // The user's config as a client takes it: the one config, streamed
                CommonConfig mine = null;
                Assert.Null(new CommonConfigRequestProcessor(host).Execute(new a010::Gardalor.ConfigProviding.CommonConfigRequest { AuthInfo = AuthInfo.CreateFromStrings("op", "x") }, a => mine = (CommonConfig)a));
                Assert.Equal(config.Id, mine.Id);
            }
            finally
            {
                host.AuthConfigClient().Dispose();
                File.Delete(path);
            }
        }
    }
}
