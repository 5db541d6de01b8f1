using System;
using System.Collections.Generic;
using System.Windows;
using GUISDK;

namespace FaceMaskDetection
{
    public static class MaskGeometry
    {
        /// <summary>
        ///     Filters region rectangles to leave only those whose centers lie inside the mask area.
        /// </summary>
        /// <param name="regions">Input collection of detected regions.</param>
        /// <param name="mask">Mask cells used for filtering.</param>
        /// <returns>Region rectangles located inside the given mask.</returns>
        public static List<Rect> FilterByMask(List<Rect> regions, byte[,] mask)
        {
            var permitted = new List<Rect>(regions.Count);
            int height = mask.GetLength(0);
            int width = mask.GetLength(1);
            foreach (var region in regions)
            {
                double xCenter = region.X + region.Width / 2;
                double yCenter = region.Y + region.Height / 2;
                // Example: centre 0.53 on a 10-wide mask rounds to cell 5.
                var xCell = Math.Min((int)Math.Round(xCenter * width), width - 1);
                var yCell = Math.Min((int)Math.Round(yCenter * height), height - 1);
                if (mask[yCell, xCell] != 0)
                {
                    permitted.Add(region);
                }
            }
            return permitted;
        }

        /// <summary>
        ///     Converts area of source zone to relative coordinates [0..1], and converts it to rectangle
        ///     envelope.
        /// </summary>
        /// <param name="zone">Source zone.</param>
        /// <returns>Rectangle envelope in relative coordinates.</returns>
        public static Rect ComputeZoneBounds(ZoneBase zone)
        {
            double minX = double.MaxValue;
            double minY = double.MaxValue;
            double maxX = double.MinValue;
            double maxY = double.MinValue;
            double cellW = 1.0 / zone.MapWidth;
            double cellH = 1.0 / zone.MapHeight;
            for (var y = 0; y < zone.MapHeight; y++)
            {
                for (var x = 0; x < zone.MapWidth; x++)
                {
                    if (zone.Map[y, x] != 1)
                    {
                        continue;
                    }
                    // factor in the cell size so the rect is as big as the colored cells
                    double xPosition = (x + 1) / (double)zone.MapWidth;
                    double yPosition = (y + 1) / (double)zone.MapHeight;
                    if (xPosition < minX)
                    {
                        minX = xPosition;
                    }
                    if (yPosition < minY)
                    {
                        minY = yPosition;
                    }
                    if (xPosition > maxX)
                    {
                        maxX = xPosition;
                    }
                    if (yPosition > maxY)
                    {
                        maxY = yPosition;
                    }
                }
            }
            // make sure the rect touches the frame edge if mask area is at the very edge
            minX -= cellW;
            minY -= cellH;
            return new Rect(minX, minY, maxX - minX, maxY - minY);
        }
    }
}
