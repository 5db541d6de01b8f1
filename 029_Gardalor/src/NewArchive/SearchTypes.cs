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
    }
}
