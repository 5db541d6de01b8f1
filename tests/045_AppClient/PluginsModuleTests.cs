using System;
using System.IO;
using App.Client.PluginLoading;
using AppServices;
using ServiceHosting;
using Xunit;

namespace Tests.PluginLoading
{
    public class PluginsModuleTests
    {
        private class Service : ServiceProcessDescription { public Service() : base("Test") { } }

        private class Handler : CommandHandler
        {
            public void Handle(ServiceProvider serviceProvider) { }
            public void Dispatch(CommandRequest request) { }
            public void Release() { }
        }

        [Fact]
        public void HostBuiltWithThePluginsModuleOffersThePluginsOfTheSettingsFolder()
        {
            var folder = PluginLoader.GetPluginsFolder();
            Directory.CreateDirectory(folder);
            foreach (var file in Directory.GetFiles(PluginFolder.Create()))
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)), true);

            var host = ServiceHostFactory.Start<PluginsModule>(new ServiceHost(new Handler(), new Service()), new StartupArguments(new[] { "exe" }, true));

            Assert.Equal(4, host.Plugins.Count);
            Assert.Equal("Auto zoom", host.Plugins[new Guid("7EA8AAAF-58EE-444B-BA89-F44FE458DE1A")].Name);
            Assert.NotNull(host.GetServiceProvider().GetService<AnalystFeeder>());
            Assert.NotNull(host.GetServiceProvider().GetService<ServerFunctionHost>());
        }
    }
}
