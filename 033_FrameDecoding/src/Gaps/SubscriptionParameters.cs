using System;
using Gardalor.Config;
using Gardalor.IpDevices;

namespace FrameDecoding
{
    /// <summary>
    /// What a decoding subscription is for: the stream type (main or second stream), the channel,
    /// the picture rotation and the subscriber.
    /// </summary>
    [Serializable]
    internal class SubscriptionParameters
    {
        private readonly ChannelStreamTypes streamType;
        private readonly Guid channelId;
        private readonly RotationModes rotationMode;
        private readonly Guid subscriberId;

        public SubscriptionParameters(ChannelStreamTypes streamType, Guid channelId, RotationModes rotationMode, Guid subscriberId)
        {
            this.streamType = streamType;
            this.channelId = channelId;
            this.rotationMode = rotationMode;
            this.subscriberId = subscriberId;
        }

        public ChannelStreamTypes StreamType => streamType;

        public ChannelStreamTypes GetDecodingMode()
        {
            return streamType;
        }

        public Guid GetChannelId()
        {
            return channelId;
        }

        public Guid GetSourceId()
        {
            return channelId;
        }

        public RotationModes GetRotationMode()
        {
            return rotationMode;
        }

        public Guid GetSubscriberId()
        {
            return subscriberId;
        }
    }
}

namespace BufferContracts
{
    /// <summary>Marks exceptions that the error reporter sends on.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ErrorReportingAttribute : Attribute
    {
    }
}
