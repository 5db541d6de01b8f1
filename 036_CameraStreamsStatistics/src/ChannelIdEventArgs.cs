/*
 * Event data that carries one channel id, set in the constructor and read-only after that.
 */
using System;

namespace CameraStreamsStatistics
{
    internal class ChannelIdEventArgs : EventArgs
    {
        private  readonly Guid _channelId;
        public ChannelIdEventArgs(Guid channelId)
        {
            _channelId = channelId;
        }

        public Guid ChannelId
        {
            get
            {
                return _channelId;
            }
        }
    }
}
