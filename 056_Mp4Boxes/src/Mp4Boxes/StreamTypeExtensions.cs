/*
 * Maps a StreamTypes value to its matching ChannelStreamTypes video or sound member, or shifts an
 * index by the stream's rank. Main, Alternative, SecondAlternative and ThirdAlternative each map
 * to their own member. Any other value falls back to the Main member or leaves the index
 * unchanged.
 */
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
                case StreamTypes.Main:
                    return ChannelStreamTypes.MainVideo;
                case StreamTypes.Alternative:
                    return ChannelStreamTypes.AlternativeVideo;
                case StreamTypes.SecondAlternative:
                    return ChannelStreamTypes.SecondAlternativeVideo;
                case StreamTypes.ThirdAlternative:
                    return ChannelStreamTypes.ThirdAlternativeVideo;
                default:
                    return ChannelStreamTypes.MainVideo;
            }
        }

        /// <summary>
        /// Returns the sound counterpart of the stream type; for example, Alternative gives
        /// AlternativeSound and an unlisted value gives MainSound.
        /// </summary>
        public static ChannelStreamTypes ToChannelStreamFlag(this StreamTypes streamType)
        {
            switch (streamType)
            {
                case StreamTypes.Main:
                    return ChannelStreamTypes.MainSound;
                case StreamTypes.Alternative:
                    return ChannelStreamTypes.AlternativeSound;
                case StreamTypes.SecondAlternative:
                    return ChannelStreamTypes.SecondAlternativeSound;
                case StreamTypes.ThirdAlternative:
                    return ChannelStreamTypes.ThirdAlternativeSound;
                default:
                    return ChannelStreamTypes.MainSound;
            }
        }

        /// <summary>
        /// Adds 0 for Main, rising to 3 for ThirdAlternative; for example, index 5 with
        /// SecondAlternative gives 7.
        /// </summary>
        public static int OffsetStreamIndex(this StreamTypes streamType, int index)
        {
            switch (streamType)
            {
                case StreamTypes.Main:
                    return index;
                case StreamTypes.Alternative:
                    return index + 1;
                case StreamTypes.SecondAlternative:
                    return index + 2;
                case StreamTypes.ThirdAlternative:
                    return index + 3;
                default:
                    return index;
            }
        }
    }
}
