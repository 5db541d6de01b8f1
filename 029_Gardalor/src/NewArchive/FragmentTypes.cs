namespace Gardalor.NewArchive
{
    /// <summary>
    /// What a recorded fragment holds. The numbers are stored and must not change.
    /// </summary>
    public enum FragmentTypes
    {
        Empty = 0,
        Motion = 1,
        AlarmEvent = 2,
        Frames = 3,
        Video = Frames,
        // what the client's playback ranks before frames (053 FragmentAnalyzer): a video container, then a video fragment file
        VideoContainer = 4,
        VideFragment = 5
    }
}
