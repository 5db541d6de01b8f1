using System;

namespace Gardalor.RealTimeFrameProviding
{
    /// <summary>A client asked the alarm monitors to show a channel, with a message.</summary>
    [Serializable]
    public class ShowInAlarmMonitorEvent : RawEvent
    {
        public ShowInAlarmMonitorEvent(Guid channelId, string message)
        {
            ChannelId = channelId;
            Message = message;
        }

        public Guid ChannelId { get; }
        public string Message { get; }
    }
}
