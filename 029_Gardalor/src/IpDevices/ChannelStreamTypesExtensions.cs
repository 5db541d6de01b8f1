namespace Gardalor.IpDevices
{
    /// <summary>Stream types of a channel (033's decoders and 055's PTZ requests use them).</summary>
    public static class ChannelStreamTypesExtensions
    {
        /// <summary>The camera stream a video or sound stream belongs to.</summary>
        public static Gardalor.StreamTypes ToStreamType(this Gardalor.IpDevices.ChannelStreamTypes streamType)
        {
            switch (streamType)
            {
                case Gardalor.IpDevices.ChannelStreamTypes.AlternativeVideo:
                case Gardalor.IpDevices.ChannelStreamTypes.AlternativeSound: return Gardalor.StreamTypes.Alternative;
                case Gardalor.IpDevices.ChannelStreamTypes.SecondAlternativeVideo:
                case Gardalor.IpDevices.ChannelStreamTypes.SecondAlternativeSound: return Gardalor.StreamTypes.SecondAlternative;
                case Gardalor.IpDevices.ChannelStreamTypes.ThirdAlternativeVideo:
                case Gardalor.IpDevices.ChannelStreamTypes.ThirdAlternativeSound: return Gardalor.StreamTypes.ThirdAlternative;
                default: return Gardalor.StreamTypes.Main;
            }
        }
    }
}
