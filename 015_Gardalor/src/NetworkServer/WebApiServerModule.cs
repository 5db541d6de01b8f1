using Gardalor.Network;
using ServiceModule = AppServices.L4nNO4Boe8MBstod2C5;
using SubModuleRegistry = AppServices.w2ZBIiBYEDikaJUGLvQ;
using ModuleContext = AppServices.hmxTE7Vzd6mMBPOFLPd;
using IServiceRegistrar = AppServices.cOnbdTBlwhmpOD3QC0k;

namespace Gardalor.NetworkServer
{
    class WebApiServerModule : ServiceModule
    {
        public override void RegisterSubModules(SubModuleRegistry builder, ModuleContext configuration)
        {
        }

        public override void RegisterServices(IServiceRegistrar services, ModuleContext configuration)
        {
            services.x065Mp1dD55<AppServices.INetworkServer, NetworkServerService>();
        }
    }
}
