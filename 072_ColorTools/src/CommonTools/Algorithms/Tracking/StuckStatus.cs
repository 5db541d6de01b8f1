/*
 * Movement state of a trajectory: not yet known, moving, or standing still.
 */
namespace CommonTools.Algorithms.Tracking
{
    public enum StuckStatus
    {
        Undefined,
        Moving,
        Stuck
    }
}
