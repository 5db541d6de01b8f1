namespace Gardalor.NetworkServer
{
    class WebApiServerModule : ServiceModule
    {
        public override void RegisterSubModules(SubModuleRegistry builder, ModuleContext configuration)
        {
        }

        public override void RegisterServices(IServiceRegistrar services, ModuleContext configuration)
        {
            services.RegisterService<INetworkServer, NetworkServerService>();
        }
    }
}
