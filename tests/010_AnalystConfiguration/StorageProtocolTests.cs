extern alias a010;
using System;
using System.Collections.Generic;
using System.IO;
using a010::AnalystConfiguration;
using a010::AppEnvironment;
using a010::Gardalor.ConfigProviding;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Xunit;

namespace Tests.AnalystConfiguration
{
    public class StorageProtocolTests
    {
        static StorageProtocolTests()
        {
            // The storage paths are fixed when first read; they go under a folder of the test.
            AppPaths.DataPath = Path.Combine(Path.GetTempPath(), "gardalor-010-" + Guid.NewGuid().ToString("N"));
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
        public void StorageIdRequestIsAnsweredWithTheStorageThisServerIsAttachedTo()
        {
            var reader = new SingleServerConfigReader(Path.Combine(Path.GetTempPath(), "none-" + Guid.NewGuid() + ".xml"));
            var storage = new StorageManager(reader);
            var host = new ConfigServiceContainer(reader, new ConfigWriter(), storage, new AppSettings(new NoLicence()), new Platform());
            var storageId = Guid.NewGuid();
            storage.ConnectStorage(AuthInfo.CreateFromStrings("root", ""),
                new a010::ConfigStorage.StorageProviding.StorageInfo(AuthInfo.CreateFromStrings("root", ""), new ServerLocation("http://127.0.0.1:8080", ""), storageId));

            var sent = new List<object>();
            Assert.Null(new GetStorageIdProcessor(host).Execute(new GetStorageIdRequest(), sent.Add));

            Assert.Equal(storageId, Assert.IsType<a010::Gardalor.Box<Guid>>(Assert.Single(sent)).Value);
        }
    }
}
