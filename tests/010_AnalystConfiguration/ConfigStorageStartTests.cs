extern alias a010;
using System;
using System.Collections.Generic;
using System.IO;
using a010::AnalystConfiguration;
using a010::AppEnvironment;
using a010::EventUtilities;
using a010::Gardalor.ConfigProviding;
using AppServices;
using Gardalor.ConfigProviding;
using ServiceHosting;
using Xunit;

namespace Tests.AnalystConfiguration
{
    // The server's host is process-wide.
    [Collection("Licensing")]
    public class ConfigStorageStartTests
    {
        class Handler : CommandHandler
        {
            public void Handle(ServiceProvider serviceProvider) { }
            public void Dispatch(CommandRequest request) { request.Terminate(0, "test done"); }
            public void Release() { }
        }

        /// <summary>
        /// Job 1 on the server's own module tree (045 RootModule, 010's module in it): a server with its
        /// shipped config and no config storage starts one on itself (storage id = its server id, storage
        /// active, its URL this machine on the server port); the storage-id processor the host builds answers it.
        /// </summary>
        [Fact]
        public void ServerStartsItsOwnConfigStorageAndAnswersFromIt()
        {
            var dataDirectory = ServerPaths.DataDirectory;
            var root = AppDomain.CurrentDomain.BaseDirectory;
            while (root != null && !File.Exists(Path.Combine(root, "Gardalor.sln")))
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            ServerPaths.DataDirectory = Path.Combine(Path.GetTempPath(), "gardalor-010-start-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(ServerPaths.DataDirectory, "Config"));
            File.Copy(Path.Combine(root, "045_AppClient", "bin", "Debug", "net48", "Config", "SingleServerConfig.xml"),
                Path.Combine(ServerPaths.DataDirectory, "Config", "SingleServerConfig.xml"));
            AppPaths.DataPath = Path.Combine(ServerPaths.DataDirectory, "Data");   // the storage files, unless an earlier test fixed them
            try
            {
                var host = ServiceHostFactory.Start<App.Client.RootModule>(new ServiceHosting.ServiceHost(new Handler(), new App.Client.ServerService("ConfigStorageTest")),
                    new StartupArguments(new[] { "exe" }, true));
                var services = host.GetServiceProvider();
                var serverId = services.GetService<ISingleServerConfigReader>().TryGetServerId();
                var source = services.GetService<IServerConfigProviderSource>();

                var provider = source.Create(new IServerPorts(8100, 8101));

                Assert.Same(provider, source.GetProvider());
                var storage = services.GetService<IStorageConnector>().GetStorageInfo();
                Assert.Equal(serverId, storage.StorageId);
                Assert.Equal("http://127.0.0.1:8100", storage.StorageLocation.HttpUrl);
                Assert.True(services.GetService<IVideowallServerContext>().ConfigDataProvider().GetStorageStatus().IsActive);
                var sent = new List<object>();
                Assert.Null(((GetStorageIdProcessor)services.GetService(typeof(GetStorageIdProcessor))).Execute(new GetStorageIdRequest(), sent.Add));
                Assert.Equal(serverId, Assert.IsType<a010::Gardalor.Box<Guid>>(Assert.Single(sent)).Value);
            }
            finally
            {
                ServerPaths.DataDirectory = dataDirectory;
            }
        }
    }
}
