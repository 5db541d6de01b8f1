using AppServices;
using Gardalor.PluginHosting;

namespace App.Client.PluginLoading
{
    /// <summary>
    /// The server's plug-ins: loads the plug-ins folder when the server's modules register and
    /// offers the registry, the analysts' feeder, the server functions and the plug-in event flow
    /// as services.
    /// </summary>
    public class PluginsModule : L4nNO4Boe8MBstod2C5
    {
        public override void RegisterServices(cOnbdTBlwhmpOD3QC0k services, hmxTE7Vzd6mMBPOFLPd context)
        {
            var log = Logger.GetLogger("Plugins");
            var registry = new PluginRegistry(new PluginLocalization());
            new PluginLoader(registry, log.Info).LoadFolder(PluginLoader.GetPluginsFolder());
            var events = new PluginEventFlow();

            services.ory5MHSQobW(registry);
            services.ory5MHSQobW(events);
            services.ory5MHSQobW(new AnalystFeeder(registry, events.Raise));
            services.ory5MHSQobW(new ServerFunctionHost(registry));
        }
    }
}
