namespace Gardalor.NewArchive
{
    /// <summary>
    /// What a stream of an archive channel holds. The numbers are stored in archive keys and must
    /// not change.
    /// </summary>
    public enum MediaTypes
    {
        Frames = 0,
        ExtendedFrames = 1,
        Photo = 2,
        Audio = 3,
        FFmpeg = 4,
        Video = Frames,
        Voice = Audio
    }
}
