using System;
using System.Windows;

namespace ImageHelpers
{
    /// <summary>
    /// Measures on rectangles in picture units (0..1), as the tracker uses them.
    /// </summary>
    public static class Geometry
    {
        /// <summary>
        /// Similarity of two boxes: intersection over union, 0 (apart) to 1 (same box).
        /// </summary>
        public static double IntersectionOverUnion(Rect first, Rect second)
        {
            var intersection = Rect.Intersect(first, second);
            if (intersection.IsEmpty)
                return 0;
            var union = Area(first) + Area(second) - Area(intersection);
            return union > 0 ? Area(intersection) / union : 0;
        }

        /// <summary>
        /// Clips the box to the picture (0..1 on both axes).
        /// </summary>
        public static void ClipToPicture(ref Rect rect)
        {
            var clipped = Rect.Intersect(rect, new Rect(0, 0, 1, 1));
            rect = clipped.IsEmpty ? new Rect(Math.Min(Math.Max(rect.X, 0), 1), Math.Min(Math.Max(rect.Y, 0), 1), 0, 0) : clipped;
        }

        /// <summary>
        /// Area of the box.
        /// </summary>
        public static double Area(Rect rect)
        {
            return rect.IsEmpty ? 0 : rect.Width * rect.Height;
        }

        /// <summary>
        /// Share of the smaller box covered by the other one, 0 to 1.
        /// </summary>
        public static double SmallerBoxCoverage(Rect first, Rect second)
        {
            var intersection = Rect.Intersect(first, second);
            if (intersection.IsEmpty)
                return 0;
            var smaller = Math.Min(Area(first), Area(second));
            return smaller > 0 ? Area(intersection) / smaller : 0;
        }

        /// <summary>
        /// Distance of two boxes: 1 minus their intersection over union, 0 for the same box.
        /// </summary>
        public static double IouDistance(Rect first, Rect second)
        {
            return 1 - IntersectionOverUnion(first, second);
        }
    }
}
