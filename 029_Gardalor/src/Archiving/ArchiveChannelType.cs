namespace Gardalor.Archiving
{
    /// <summary>
    /// The archive a playback or recording channel works on.
    /// </summary>
    public enum ArchiveChannelType
    {
        Schedule,
        Motion,
        Sound,
        Export,

        /// <summary>A receiver's channel of no particular kind (the readers take it as the main archive).</summary>
        Default,

        /// <summary>
        /// The kind of channel the archive engine keeps: a camera (video) or a sound channel.
        /// </summary>
        undefined = 100,
        Camera = 101,
        video = Camera,
        audio = Sound
    }
}
