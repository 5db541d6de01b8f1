using System;

namespace MelteRo.Providing
{
    /// <summary>
    /// A frame's arrival on a channel.
    /// </summary>
    public class FrameEvent
    {
        private readonly DateTime _time;

        public FrameEvent(Guid channelId, DateTime time)
        {
            ChannelId = channelId;
            _time = time;
        }

        public Guid ChannelId { get; }

        public DateTime GetTime() => _time;
    }
}
