using System;
using FrameProcessing;
using Gardalor.PluginHosting;

namespace App.Client.PluginLoading
{
    /// <summary>
    /// The per-channel event detectors (FrameProcessing.EventDetectorBase): one per channel,
    /// configured with the channel's stored settings, the server's picture scaler and the channel's
    /// name, then given a decoded picture every UpdateInterval of the channel's time.
    /// </summary>
    public class EventDetectorAnalysts : IAnalystKind
    {
        public bool Takes(Type analystType) => typeof(EventDetectorBase).IsAssignableFrom(analystType);

        public IAnalystSession Start(Type analystType, AnalystChannelSetting setting, PluginEventSink sink, PluginRegistry registry)
        {
            var detector = (EventDetectorBase)Activator.CreateInstance(analystType, true);
            var channelId = setting.ChannelId;
            detector.OnEventReady = (rawEvent, alarm) => sink(channelId, rawEvent, alarm);
            var configuration = new DetectorConfiguration();
            configuration.Parameters.Settings = setting.ReadSettings();
            detector.Configure(channelId, new FrameSource(new DetectionTrackingAnalysts.PictureResizer(), new ChannelDirectory(setting)), configuration);
            return new Session(detector);
        }

        /// <summary>
        /// The channel the detector runs on, by its id.
        /// </summary>
        private class ChannelDirectory : IChannelDirectory
        {
            private readonly AnalystChannelSetting _setting;

            public ChannelDirectory(AnalystChannelSetting setting)
            {
                _setting = setting;
            }

            public object FindChannel(Guid channelId) => channelId == _setting.ChannelId ? new NamedChannel { Name = _setting.Channel?.Name } : null;
        }

        private class Session : IAnalystSession
        {
            private readonly EventDetectorBase _detector;
            private DateTime _last = DateTime.MinValue;

            public Session(EventDetectorBase detector)
            {
                _detector = detector;
            }

            public bool IsAsynchronous => true;

            public void OnFrame(ChannelAnalysisFrame frame)
            {
                if (frame.Image == null || frame.Time - _last < _detector.UpdateInterval && frame.Time >= _last)
                    return;
                _last = frame.Time;
                var image = frame.Image;
                _detector.ProcessFrame(new Gardalor.Common.FrameData(image.yWRJBfJAlO0(), image.fieJBZUDgb3(), image.R0yJBAGeUJZ(), frame.Time, 24, image.vnVJB0quWTK()),
                    new FrameContext(), new ProcessingState());
            }

            public void Dispose() => _detector.Dispose();
        }
    }
}
