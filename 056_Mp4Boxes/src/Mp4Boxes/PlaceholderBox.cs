/*
 * An empty internal class with no members or behavior.
 */
namespace Mp4Boxes
{
    internal class PlaceholderBox
    {
    }
}
