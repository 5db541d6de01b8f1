extern alias a010;
extern alias p2p023;
using App.Client;
using AppServices;
using Gardalor.Config;
using Gardalor.PluginHosting;
using ServiceHosting;
using Xunit;

namespace Tests.VideoServer
{
    // The licence module's key stand-ins and the current host are process-wide.
    [Collection("Licensing")]
    public class ServerModuleTests
    {
        class Handler : CommandHandler
        {
            public void Handle(ServiceProvider serviceProvider) { }
            public void Dispatch(CommandRequest request) { request.Terminate(0, "test done"); }
            public void Release() { }
        }

        [Fact]
        public void TheServersModuleTreeRegistersThePartsModules()
        {
            var host = ServiceHostFactory.Start<RootModule>(new ServiceHost(new Handler(), new ServerService("GalsaVelTest")),
                new StartupArguments(new[] { "exe" }, true));
            var services = host.GetServiceProvider();

            Assert.True(services.IsRegistered(typeof(IChannelsManager)));                                          // 045
            Assert.True(services.IsRegistered(typeof(ILicenseParametersReader)));                                  // 067
            Assert.True(services.IsRegistered(typeof(INetworkServer)));                                            // 015
            Assert.True(services.IsRegistered(typeof(PluginRegistry)));                                            // 045 plug-ins
            Assert.True(services.IsRegistered(typeof(m7PtxAxH3O98Jrwsbct.IPortOpener)));                            // 022
            Assert.True(services.IsRegistered(typeof(p2p023::CloudMergeUtilities.IPeerConnectionProvider)));         // 023
            Assert.True(services.IsRegistered(typeof(a010::AppEnvironment.ConfigStores)));                          // 010
            Assert.IsType<App.Client.InstallationTypeProvider>(services.GetService<AppServices.InstallationTypeProvider>());
        }
    }
}
