using System;
using System.Linq;
using Gardalor.PluginHosting;
using MelteRo.Providing;

namespace App.Client.PluginLoading
{
    /// <summary>
    /// The real-time frame analysts (RealTimeFrameProviderPlugin): a session per channel started
    /// with the channel's settings (and the server's system configuration and archive, to an analyst
    /// that reads them), then each frame with its detected objects' boxes (and its decoded picture, to an
    /// analyst that works on it); the plug-in commands sent to it.
    /// </summary>
    public class FrameProviderAnalysts : IAnalystKind
    {
        public bool Takes(Type analystType) => typeof(RealTimeFrameProviderPlugin).IsAssignableFrom(analystType);

        public IAnalystSession Start(Type analystType, AnalystChannelSetting setting, PluginEventSink sink, PluginRegistry registry)
        {
            var analyst = (RealTimeFrameProviderPlugin)Activator.CreateInstance(analystType, true);
            var channelId = setting.ChannelId;
            analyst.EventProduced = (rawEvent, alarm) => sink(channelId, rawEvent, alarm);
            if (setting.Configuration != null)
                (analyst as ISystemConfigurationConsumer)?.UseSystemConfiguration(setting.Configuration);
            if (setting.Archive != null)
                (analyst as IArchiveConsumer)?.UseArchive(setting.Archive);
            analyst.StartSession(setting.AnalystId, new EventsDeclaration(registry.EventTypes),
                new DataProvidingStartingParameters(new DataObtainingParameters(channelId, setting.Settings)));
            return new Session(analyst);
        }

        private class Session : IAnalystSession, IPluginCommandHandler, IAnalystInstance
        {
            private readonly RealTimeFrameProviderPlugin _analyst;

            public Session(RealTimeFrameProviderPlugin analyst)
            {
                _analyst = analyst;
            }

            public RealTimeFrameProviderPlugin Analyst => _analyst;

            object IAnalystInstance.Analyst => _analyst;

            public bool IsAsynchronous => _analyst.IsAsynchronous();

            public void OnFrame(ChannelAnalysisFrame frame)
            {
                var items = frame.Objects.Select(r => (IFrameDataItem)new FrameDataItem(r)).ToList();
                if (frame.Image != null)
                    (_analyst as IFramePictureConsumer)?.UsePicture(frame.Image);
                _analyst.ProcessFrame(new FrameEvent(frame.ChannelId, frame.Time), new FrameData(items), new ProducedEvents());
            }

            public object HandleCommand(object command) =>
                _analyst is IPluginCommandHandler handler ? handler.HandleCommand(command) : throw new NotSupportedException($"Analyst {_analyst.GetType().FullName} takes no commands");

            public void Dispose() => _analyst.Dispose();
        }

        /// <summary>
        /// Passes a channel's output through the real-time frame analysts of the sessions.
        /// </summary>
        public static OutputData PassThroughOutput(Guid channelId, System.Collections.Generic.IEnumerable<IAnalystSession> sessions, OutputData output)
        {
            var parameters = new DataObtainingParameters(channelId, null);
            foreach (var session in sessions.OfType<Session>())
                output = session.Analyst.PassThroughOutput(channelId, parameters, output);
            return output;
        }
    }
}
