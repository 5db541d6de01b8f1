using Gardalor;
using Gardalor.IpDevices;

namespace Mp4Boxes
{
    public static class StreamTypeExtensions
    {
        public static ChannelStreamTypes ToChannelStreamType(this StreamTypes streamType)
        {
            switch (streamType)
            {
                case StreamTypes.Primary:
                    return ChannelStreamTypes.PrimarySdp;
                case StreamTypes.Secondary:
                    return ChannelStreamTypes.SecondarySdp;
                case StreamTypes.AiOutput:
                    return ChannelStreamTypes.AiOutputSdp;
                case StreamTypes.AiOutputLq:
                    return ChannelStreamTypes.AiOutputLqSdp;
                default:
                    return ChannelStreamTypes.PrimarySdp;
            }
        }

        /// <summary>
        /// Unknown stream types fall back to the primary duplicator flag, the same as
        /// ToChannelStreamType.
        /// </summary>
        public static ChannelStreamTypes ToChannelStreamFlag(this StreamTypes streamType)
        {
            switch (streamType)
            {
                case StreamTypes.Primary:
                    return ChannelStreamTypes.PrimaryFrameDuplicator;
                case StreamTypes.Secondary:
                    return ChannelStreamTypes.SecondaryFrameDuplicator;
                case StreamTypes.AiOutput:
                    return ChannelStreamTypes.AiOutputFrameDuplicator;
                case StreamTypes.AiOutputLq:
                    return ChannelStreamTypes.AiOutputLqFrameDuplicator;
                default:
                    return ChannelStreamTypes.PrimaryFrameDuplicator;
            }
        }

        /// <summary>
        /// Example: a Secondary stream at index 5 gives 6. Offsets can overlap across types for
        /// neighbouring indexes.
        /// </summary>
        public static int OffsetStreamIndex(this StreamTypes streamType, int index)
        {
            switch (streamType)
            {
                case StreamTypes.Primary:
                    return index;
                case StreamTypes.Secondary:
                    return index + 1;
                case StreamTypes.AiOutput:
                    return index + 2;
                case StreamTypes.AiOutputLq:
                    return index + 3;
                default:
                    return index;
            }
        }
    }
}
