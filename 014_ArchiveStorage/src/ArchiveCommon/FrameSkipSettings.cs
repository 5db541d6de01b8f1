namespace ArchiveCommon
{
    public static class FrameSkipSettings
    {
        /// <summary>
        /// From this playback speed on only key frames are read.
        /// </summary>
        public const double MinSkipRate = 4.0;
    }
}
