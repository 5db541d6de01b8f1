/*
 * Tests whether a rectangle lies on a marked area of a mask by reading only the single mask cell
 * under the rectangle's centre.
 */
using System;
using System.Windows;

namespace InteractiveSearchHost
{
    internal static class MaskHitTester
    {
        public static readonly string MaskKey = "b9";

        public static bool HitsMask(Rect rect, byte[,] mask)
        {
            // The mask is indexed [row, column], so dimension 0 is the height and dimension 1 the
            // width.
            int maskHeight = mask.GetLength(0);
            int maskWidth = mask.GetLength(1);
            double imageDetectorW = rect.X + rect.Width / 2;
            double imageDetectorH = rect.Y + rect.Height / 2;
            // Rect coordinates are scaled by the mask size, so they are fractions of the frame: X
            // 0.2, Width 0.2 gives centre 0.3, which is column 30 of a 100-wide mask.
            int pixDetectorW = (int)Math.Floor(imageDetectorW * maskWidth);
            int pixDetectorH = (int)Math.Floor(imageDetectorH * maskHeight);
            // Clamping maps centres outside the mask to the edge cells, e.g. centre 1.0 on width
            // 100 gives 100, clamped to 99.
            pixDetectorW = Math.Min(Math.Max(pixDetectorW, 0), maskWidth - 1);
            pixDetectorH = Math.Min(Math.Max(pixDetectorH, 0), maskHeight - 1);
            if (mask[pixDetectorH, pixDetectorW] != 0)
                return true;

            return false;
        }
    }
}
