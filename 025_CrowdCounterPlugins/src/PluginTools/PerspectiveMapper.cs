using System;
using System.Drawing;
using PluginContracts;
using Gardalor.Analysis;

namespace PluginTools
{
    /// <summary>
    /// Maps image rows to distances with the channel's perspective: a person's height in the
    /// picture changes linearly between the two reference points (Y1, H1) and (Y2, H2), rows
    /// given as parts of the frame height. The distance of a row is the taller reference height
    /// over the height there, so the nearer reference row is at distance 1. Without a perspective
    /// (none, or both points on one row) every row is at distance 1.
    /// </summary>
    public class PerspectiveMapper
    {
        private readonly PerspectiveSettings settings;

        public PerspectiveMapper(PerspectiveSettings settings)
        {
            this.settings = settings;
        }

        private bool HasPerspective()
        {
            return settings != null && Math.Abs(settings.Y2 - settings.Y1) > double.Epsilon && settings.H1 > 0 && settings.H2 > 0;
        }

        private double HeightAt(double row)
        {
            return settings.H1 + (settings.H2 - settings.H1) * (row - settings.Y1) / (settings.Y2 - settings.Y1);
        }

        /// <summary>
        /// The distance of row y (pixels) in a frame of the given height; 0 past the horizon.
        /// </summary>
        public double GetDistance(double frameHeight, double y, double x)
        {
            if (!HasPerspective() || frameHeight <= 0)
                return 1;
            double height = HeightAt(y / frameHeight);
            return height > 0 ? Math.Max(settings.H1, settings.H2) / height : 0;
        }

        /// <summary>
        /// The area one head of the given size covers with its bottom at row y, the rows measured
        /// against the given height: the size itself without a perspective, else scaled with the
        /// square of the person's height there against the taller reference; 0 past the horizon.
        /// </summary>
        public double GetHeadArea(double headSize, double y, double height)
        {
            if (!HasPerspective() || height <= 0)
                return headSize;
            double distance = GetDistance(height, y, 0);
            return distance > 0 ? headSize / (distance * distance) : 0;
        }
    }

    public static class RegionSizer
    {
        /// <summary>
        /// The area of a rectangle; 0 for an empty one.
        /// </summary>
        public static double GetArea(System.Windows.Rect rect)
        {
            return rect.IsEmpty ? 0 : rect.Width * rect.Height;
        }

        /// <summary>
        /// The number of pixels of a region (at least the interior ones a pass over it reads).
        /// </summary>
        public static int GetPixelCount(Rectangle roi)
        {
            return Math.Max(0, roi.Width) * Math.Max(0, roi.Height);
        }
    }

    public static class RegionRects
    {
        /// <summary>
        /// A found region's box as a rectangle, in grid cells.
        /// </summary>
        public static System.Windows.Rect ToRect(ProcessorRegion region)
        {
            return new System.Windows.Rect(region.GetLeft(), region.GetTop(), region.GetRight() - region.GetLeft(), region.GetBottom() - region.GetTop());
        }
    }
}
