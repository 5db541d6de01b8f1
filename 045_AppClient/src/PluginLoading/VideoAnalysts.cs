using System;
using PluginContracts;
using Gardalor.PluginHosting;

namespace App.Client.PluginLoading
{
    /// <summary>
    /// The video analysts (VideoAnalyst): one per channel, initialised with the channel's
    /// stored settings (the object, or the bytes the config keeps for it) and perspective, on a host
    /// that gives the server's system configuration and archive, then
    /// given each decoded picture with the frame processor's results.
    /// </summary>
    public class VideoAnalysts : IAnalystKind
    {
        private readonly AnalystHost _host = new AnalystHost();

        public bool Takes(Type analystType) => typeof(VideoAnalyst).IsAssignableFrom(analystType);

        public IAnalystSession Start(Type analystType, AnalystChannelSetting setting, PluginEventSink sink, PluginRegistry registry)
        {
            var analyst = (VideoAnalyst)Activator.CreateInstance(analystType, true);
            var channelId = setting.ChannelId;
            analyst.RaiseAnalystEvent = (rawEvent, alarm) => sink(channelId, rawEvent, alarm);
            var initialisation = new AnalystInitialisation();
            initialisation.StoredSettings.Settings = setting.ReadSettings();
#pragma warning disable CS0618
            initialisation.Perspective.Settings = setting.Channel?.PerspectiveSettings as Gardalor.Analysis.BasePerspectiveInitialiseSettings;
#pragma warning restore CS0618
            _host.SetConfiguration(setting.Configuration);
            if (setting.Archive != null)
                _host.SetArchive(setting.Archive);
            analyst.Initialise(channelId, _host, initialisation);
            return new Session(analyst);
        }

        private class Session : IAnalystSession, IAnalystInstance
        {
            private readonly VideoAnalyst _analyst;

            public Session(VideoAnalyst analyst)
            {
                _analyst = analyst;
            }

            public bool IsAsynchronous => true;

            public object Analyst => _analyst;

            public void OnFrame(ChannelAnalysisFrame frame)
            {
                if (frame.Image != null)
                    _analyst.ProcessFrame(frame.Image, frame.Processor, new AnalystOutput());
            }

            public void Dispose() => _analyst.Dispose();
        }
    }
}
