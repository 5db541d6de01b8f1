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
            registrar.x065Mp1dD55<MobilePushService, MobilePushSender>();
            registrar.x065Mp1dD55<IMobilePushSender, MessageDispatcher>();
            registrar.x065Mp1dD55<ConnectionMonitor, InactiveDeviceCleaner>();
            registrar.x065Mp1dD55<IServerDirectory, ServerDirectory>();   // the push dispatcher's servers

            if (context.c5h5M0sl8Fq())
            {
                registrar.x065Mp1dD55<IVersioned, CloudEditionNameProvider>();
            }
            else
            {
                registrar.x065Mp1dD55<IVersioned, BaseEditionNameProvider>();
            }
        }
    }
}
