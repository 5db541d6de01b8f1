namespace ArchiveFrameReaders
{
    public static class ArchiveSettings
    {
        /// <summary>
        /// Fast or key-frame-only playback of the old archive takes key frames from its index.
        /// </summary>
        public static bool UseIndexSkipping = true;
    }
}
