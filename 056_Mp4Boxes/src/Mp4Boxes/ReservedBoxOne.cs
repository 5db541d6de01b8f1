/*
 * Empty internal class; it declares no members at all.
 */
using Basic.NetCore.Debian;

namespace Mp4Boxes
{
    internal class ReservedBoxOne
    {
    }
}
