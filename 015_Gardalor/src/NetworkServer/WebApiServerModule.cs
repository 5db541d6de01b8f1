/*
 * Registers NetworkServerService as the single INetworkServer instance, so one object owns both
 * listeners and the secure-only flag. No submodules are added.
 */
using Gardalor.Network;
using ServiceModule = AppServices.HostModule;
using SubModuleRegistry = AppServices.SubModuleRegistry;
using ModuleContext = AppServices.ModuleRegistrationContext;
using IServiceRegistrar = AppServices.ModuleServiceRegistry;

namespace Gardalor.NetworkServer
{
    class WebApiServerModule : ServiceModule
    {
        public override void RegisterSubModules(SubModuleRegistry builder, ModuleContext configuration)
        {
        }

        public override void RegisterServices(IServiceRegistrar services, ModuleContext configuration)
        {
            services.AddSingleton<AppServices.INetworkServer, NetworkServerService>();
        }
    }
}
