/*
 * Holds immutable pixel edges of a rectangle. The four-argument constructor passes left, right and
 * bottom to the three-argument one and then sets Top; with three arguments, Top stays 0.
 */
namespace AutoVprPlugin.Countries
{
    internal class PixelBounds
    {
        public readonly int Left;
        public readonly int Top;
        public readonly int Right;
        public readonly int Bottom;
        public PixelBounds(int left, int top, int right, int bottom)
            : this(left, right, bottom)
        {
            Top = top;
        }
        public PixelBounds(int left, int right, int bottom)
        {
            Left = left;
            Right = right;
            Bottom = bottom;
        }
    }
}
