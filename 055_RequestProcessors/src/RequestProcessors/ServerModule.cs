/*
 * Registers this module's singletons: the mobile push service and sender, the connection monitor
 * and the server directory. The edition-name provider depends on whether the context is in cloud
 * mode. No sub-modules are registered.
 */
using Gardalor.ClientServer;
using Localization;
using ServerCore;
using MimeKit;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using MelteRo.Chat;


namespace RequestProcessors
{
    internal class ServerModule
        : ServerModuleBase
    {
        public override void RegisterSubModules(ModuleRegistrar registrar, ServiceContext context)
        {

        }

        public override void RegisterServices(ServiceRegistrar registrar, ServiceContext context)
        {
            registrar.AddSingleton<MobilePushService, MobilePushSender>();
            registrar.AddSingleton<IMobilePushSender, MessageDispatcher>();
            registrar.AddSingleton<ConnectionMonitor, InactiveDeviceCleaner>();
            registrar.AddSingleton<IServerDirectory, ServerDirectory>();   // the push dispatcher's servers

            // The IVersioned implementation is picked once, at registration, from the context's
            // cloud-mode flag.
            if (context.IsCloudMode())
            {
                registrar.AddSingleton<IVersioned, CloudEditionNameProvider>();
            }
            else
            {
                registrar.AddSingleton<IVersioned, BaseEditionNameProvider>();
            }
        }
    }
}
