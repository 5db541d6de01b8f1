using System;
using Contracts;
using Gardalor.Config;
using Gardalor;
using Gardalor.IpDevices;

namespace FrameDecoding
{
    /// <summary>
    /// What a decoding subscription is for: the stream type (main or second stream), the channel,
    /// the picture rotation and the decoding subscriber.
    /// </summary>
    [Serializable]
    internal class SubscriptionParameters
    {
        private readonly ChannelStreamTypes streamType;
        private readonly Guid channelId;
        private readonly RotationModes rotationMode;
        private readonly DecoderSubscriber subscriber;

        public SubscriptionParameters(ChannelStreamTypes streamType, Guid channelId, RotationModes rotationMode, DecoderSubscriber subscriber)
        {
            this.streamType = streamType;
            this.channelId = channelId;
            this.rotationMode = rotationMode;
            this.subscriber = subscriber;
        }

        public ChannelStreamTypes StreamType => streamType;

        public DecoderSubscriber Subscriber => subscriber;

        public ChannelStreamTypes GetDecoderId()
        {
            return streamType;
        }

        public ChannelStreamTypes GetReaderId()
        {
            return streamType;
        }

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

        public DecoderSubscriber GetSubscriber()
        {
            return subscriber;
        }
    }
}

namespace Contracts
{
    /// <summary>
    /// A decoding subscriber: its id and what it asks of the decoder. Callers name the id
    /// Id, Identifier or ConsumerId, and the parameters Parameters, SubscriberParams, DecParams,
    /// DecodingParameters or StreamParameters; each pair is one value.
    /// </summary>
    [Serializable]
    public class DecoderSubscriber
    {
        private readonly Guid id;
        private readonly DecodingSubscriberParams parameters = new DecodingSubscriberParams();
        private readonly int inputFrameCandidateBufferSize;

        public DecoderSubscriber(Guid id, VideoRequiredTypes requiredTypes, int inputFrameCandidateBufferSize = 1)
        {
            this.id = id;
            this.inputFrameCandidateBufferSize = inputFrameCandidateBufferSize;
            parameters.VideoRequiredType = requiredTypes;
        }

        public Guid Id => id;
        public Guid Identifier => id;
        public Guid ConsumerId => id;
        public Guid ClientId => id;
        public Guid SubscriberId => id;

        public DecodingSubscriberParams Parameters => parameters;
        public DecodingSubscriberParams SubscriberParams => parameters;
        public DecodingSubscriberParams DecParams => parameters;
        public DecodingSubscriberParams DecodingParameters => parameters;
        public DecodingSubscriberParams Settings => parameters;
        public DecodingSubscriberParams DecodingParams => parameters;
        public DecodingSubscriberParams StreamParameters => parameters;

        /// <summary>How many raw frames may wait for this subscriber's decoder.</summary>
        public int InputFrameCandidateBufferSize => inputFrameCandidateBufferSize;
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
