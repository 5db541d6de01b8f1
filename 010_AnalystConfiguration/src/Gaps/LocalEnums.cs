namespace AnalystConfiguration
{
    /// <summary>Which events of the event stream a published event goes to.</summary>
    public enum EventCategories
    {
        None = 0,
        Alerts = 1,
        Any = 2
    }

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
}
