/*
 * Empty internal class; it declares no members at all.
 */
namespace Mp4Boxes
{
    internal class ReservedBoxFive
    {
    }
}
