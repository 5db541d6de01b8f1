namespace AnalystConfiguration
{
    /// <summary>How an archive frame search picks its frame: at the given time, or for replication.</summary>
    public enum SearchTypes
    {
        AtTime = 0,
        Synchronization = 1
    }

    /// <summary>The streams a live channel serves.</summary>
    public enum ChannelStreamTypes
    {
        Main,
        Live,
        Motion,
        ServerMotionDetector,
        Summary,
        Archive,
        ArchiveMixedSound,
        ArchiveSoundSignal,
        ExtendedHighQualityVideo,
        ExtendedHighQualitySound,
        ExtendedLowQualityVideo,
        ExtendedLowQualitySound
    }

    public static class ChannelStreamTypesExtensions
    {
        /// <summary>The video stream a requested stream is served from.</summary>
        public static ChannelStreamTypes ToVideoChannelStreamType(this ChannelStreamTypes type)
        {
            switch (type)
            {
                case ChannelStreamTypes.Archive:
                case ChannelStreamTypes.Summary:
                case ChannelStreamTypes.ExtendedHighQualityVideo:
                case ChannelStreamTypes.ExtendedLowQualityVideo:
                case ChannelStreamTypes.Motion:
                case ChannelStreamTypes.ServerMotionDetector:
                    return type;
                case ChannelStreamTypes.ExtendedLowQualitySound:
                    return ChannelStreamTypes.ExtendedLowQualityVideo;
                default:
                    return ChannelStreamTypes.Main;
            }
        }

        /// <summary>The sound stream that goes with a requested stream.</summary>
        public static ChannelStreamTypes ToSoundChannelStreamType(this ChannelStreamTypes type)
        {
            switch (type)
            {
                case ChannelStreamTypes.Archive:
                case ChannelStreamTypes.ArchiveMixedSound:
                    return ChannelStreamTypes.ArchiveMixedSound;
                case ChannelStreamTypes.ArchiveSoundSignal:
                    return ChannelStreamTypes.ArchiveSoundSignal;
                case ChannelStreamTypes.ExtendedLowQualityVideo:
                case ChannelStreamTypes.ExtendedLowQualitySound:
                    return ChannelStreamTypes.ExtendedLowQualitySound;
                default:
                    return ChannelStreamTypes.ExtendedHighQualitySound;
            }
        }
    }
}
