/*
 * Audio codec standards numbered from zero in declaration order.
 */
namespace Gardalor.Decoders.PlatformInvoke
{
    public enum GStandart
    {
        G711A = 0,
        G711U = 1,
        G7221 = 2,
        G726 = 3,
        G729A = 4,
        GSMAMR = 5
    }
}
