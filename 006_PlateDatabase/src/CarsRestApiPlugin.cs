/*
 * Sets up the plugin at initialization. It takes the host provider and JSON serializer from the
 * registrar, builds a CarRouteResolver over a PlateRecognitionModuleService, and registers that
 * resolver. It then registers the PlateRecognitionWorker type as a function.
 */
using System;
using Framework;
using IPluginContext = PluginContracts.IPluginRegistrar;

namespace PlateDatabase
{
    internal class CarsRestApiPlugin : IPlugin
    {
        public Guid Id => new Guid("6A6E0AE3-1E51-438A-A028-D49723295A7B");

        public string Name => "Cars REST API plugin";

        public string Manufacturer => string.Empty;

        public void Initialize(IPluginContext context)
        {
            IPluginHostProvider hostProvider = context.GetHostProvider();
            IJsonSerializer serializer = context.GetJsonSerializer();
            var routeResolver = new CarRouteResolver(new PlateRecognitionModuleService(hostProvider), serializer);
            context.Register<CarRouteResolver>(routeResolver);
            // The channel worker answers the commands the REST resources send (nothing else registers it).
            context.RegisterFunction(typeof(PlateRecognitionWorker));
        }
    }
}
