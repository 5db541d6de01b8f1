namespace Gardalor.NewArchive
{
    /// <summary>
    /// Values past Less are powers of two, leaving 3 unassigned.
    /// </summary>
    public enum SearchTypes
    {
        Nearest = 0,
        Greater = 1,
        Less = 2,
        GreaterOrEqual = 4,
        LessOrEqual = 8,
        NearestIFrame = 16,

        /// <summary>
        /// Names the playback readers use: Auto is Nearest, AfterTime is Greater, BeforeTime is Less.
        /// </summary>
        Auto = Nearest,
        AfterTime = Greater,
        BeforeTime = Less,

        /// <summary>
        /// Names the archive engine's readers use: Forward/Backward need a strictly later/earlier
        /// frame, Keyframe the nearest key frame, Moment the nearest frame.
        /// </summary>
        Forward = Greater,
        Backward = Less,
        Keyframe = NearestIFrame,
        Moment = Nearest,
        NearestKeyForward = 32,
        ImportantData = 64,
        Position = 128,
        MomentWithForwardOnly = 256,
        Exact = 512,

        /// <summary>
        /// Bounds of a time-range search over archive files.
        /// </summary>
        None = 1024,
        RightBoundNotNull = 2048,
        LeftBoundNotNull = 4096,
        LeftAndRightBounds = 8192,
    }
}
