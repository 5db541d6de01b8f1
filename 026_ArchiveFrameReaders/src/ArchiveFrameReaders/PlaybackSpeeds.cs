namespace ArchiveFrameReaders
{
    public static class PlaybackSpeeds
    {
        /// <summary>
        /// Above this speed a reader that may skip frames plays key frames only.
        /// </summary>
        public const double SkipFramesThreshold = 4.0;
    }
}
