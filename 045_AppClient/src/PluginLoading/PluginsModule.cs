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
            var feeder = new AnalystFeeder(registry, events.Raise);
            services.ory5MHSQobW(feeder);
            // The real-time core's analysis: its analysts are the registered ones, and the frames its
            // channel analysers give to the analysis go to the analysts of their channel.
            Gardalor.IpDevices.DeviceTypeRegistry.GetWrapper().UseAnalysts(registry);
            var analysis = new G4EFVDJVMq4VsLsUOiIq.AnalysisHost();
            analysis.FrameReady += (channelId, frame) => feeder.OnFrame(channelId, frame.FrameWrapper?.TimeStamp ?? System.DateTime.UtcNow, new System.Windows.Rect[0]);
            services.ory5MHSQobW(analysis);
            services.ory5MHSQobW(new ServerFunctionHost(registry));
        }
    }
}
