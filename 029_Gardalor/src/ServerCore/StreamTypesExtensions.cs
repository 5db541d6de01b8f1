using Gardalor;
using Gardalor.IpDevices;

namespace ServerCore
{
    /// <summary>A channel's stream (main, alternative...) as its video or its sound stream.</summary>
    public static class StreamTypesExtensions
    {
        public static ChannelStreamTypes ToVideoChannelStreamType(this StreamTypes streamType)
        {
            switch (streamType)
            {
                case StreamTypes.Alternative: return ChannelStreamTypes.AlternativeVideo;
                case StreamTypes.SecondAlternative: return ChannelStreamTypes.SecondAlternativeVideo;
                case StreamTypes.ThirdAlternative: return ChannelStreamTypes.ThirdAlternativeVideo;
                default: return ChannelStreamTypes.MainVideo;
            }
        }

        public static ChannelStreamTypes ToSoundChannelStreamType(this StreamTypes streamType)
        {
            switch (streamType)
            {
                case StreamTypes.Alternative: return ChannelStreamTypes.AlternativeSound;
                case StreamTypes.SecondAlternative: return ChannelStreamTypes.SecondAlternativeSound;
                case StreamTypes.ThirdAlternative: return ChannelStreamTypes.ThirdAlternativeSound;
                default: return ChannelStreamTypes.MainSound;
            }
        }

        /// <summary>The sound stream that goes with a video stream (a sound stream stays itself).</summary>
        public static ChannelStreamTypes ToSoundChannelStreamType(this ChannelStreamTypes streamType)
        {
            switch (streamType)
            {
                case ChannelStreamTypes.MainVideo: return ChannelStreamTypes.MainSound;
                case ChannelStreamTypes.AlternativeVideo: return ChannelStreamTypes.AlternativeSound;
                case ChannelStreamTypes.SecondAlternativeVideo: return ChannelStreamTypes.SecondAlternativeSound;
                case ChannelStreamTypes.ThirdAlternativeVideo: return ChannelStreamTypes.ThirdAlternativeSound;
                default: return streamType;
            }
        }
    }
}
