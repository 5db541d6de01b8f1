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
        Video = Frames
    }
}
