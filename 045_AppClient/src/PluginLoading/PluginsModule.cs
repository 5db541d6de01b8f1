using AppServices;
using Gardalor.PluginHosting;

namespace App.Client.PluginLoading
{
    /// <summary>
    /// The server's plug-ins: loads the plug-ins folder when the server's modules register and
    /// offers the registry, the analysts' feeder, the server functions and the plug-in event flow
    /// as services.
    /// </summary>
    public class PluginsModule : HostModule
    {
        public override void RegisterServices(ModuleServiceRegistry services, ModuleRegistrationContext context)
        {
            var log = Logger.GetLogger("Plugins");
            var registry = new PluginRegistry(new PluginLocalization());
            new PluginLoader(registry, log.Info).LoadFolder(PluginLoader.GetPluginsFolder());
            var events = new PluginEventFlow();

            services.AddInstance(registry);
            services.AddInstance(events);
            var feeder = new AnalystFeeder(registry, events.Raise);
            services.AddInstance(feeder);
            // The channels' analytics sessions (055's obsolete PluginCommandRequest finds a channel's there).
            services.AddInstance(new ServerCore.AnalyticsSessionProvider(feeder.GetAnalyticsSessions));
            // The real-time core's analysis: its analysts are the registered ones, and the frames its
            // channel analysers give to the analysis go to the analysts of their channel.
            Gardalor.IpDevices.DeviceTypeRegistry.GetWrapper().UseAnalysts(registry);
            var analysis = new PluginContracts.AnalysisHost();
            // Only the channels with analysts get their frames decoded (033's decoders, in the channel's analysis pipeline);
            // the motion detection of a channel with it on gives each picture its objects and frame processor's results.
            var motion = new ChannelMotionDetection(registry);
            analysis.PicturesWanted = channel => feeder.HasAnalysts(channel.Id);
            analysis.FrameReady += (channel, time, picture) => feeder.OnFrame(motion.Analyse(channel, time, picture));
            services.AddInstance(motion);
            services.AddInstance(analysis);
            var functions = new ServerFunctionHost(registry);
            services.AddInstance(functions);
            // The request layer's plug-in commands (055's ExecutePluginCommandRequest) go to the analyst of that id on the
            // channel (e.g. 054's heat-map worker), else to the function for the channel.
            services.AddInstance(new ServerCore.PluginCommandExecutor((channel, plugin, command) =>
                feeder.TrySendCommand(channel, plugin, command, out var answer) ? answer : functions.SendCommand(plugin, channel, command)));
        }
    }
}
