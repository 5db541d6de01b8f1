using System;
using System.Drawing;
using System.Windows;
using Gardalor.Common;

namespace ImageHelpers
{
    /// <summary>
    /// Box and picture helpers used by the detectors.
    /// </summary>
    public static class RectExtensions
    {
        public static double Area(this Rect rect)
        {
            return rect.IsEmpty ? 0 : rect.Width * rect.Height;
        }

        /// <summary>
        /// The box scaled about its centre by the given factors.
        /// </summary>
        public static Rect ScaleAroundCenter(this Rect rect, double scaleX, double scaleY)
        {
            var width = rect.Width * scaleX;
            var height = rect.Height * scaleY;
            return new Rect(rect.X + (rect.Width - width) / 2, rect.Y + (rect.Height - height) / 2, width, height);
        }

        /// <summary>
        /// Copies the pixels of the region (clipped to the picture) into a new frame.
        /// </summary>
        public static FrameData CropRegion(this FrameData frame, Rectangle region)
        {
            region.Intersect(new Rectangle(0, 0, frame.GetWidth(), frame.GetHeight()));
            int bytesPerPixel = frame.GetBitsPerPixel() / 8;
            var result = new FrameData(region.Width, region.Height, frame.GetTimestamp(), frame.GetBitsPerPixel(), 0);
            int rowLength = region.Width * bytesPerPixel;
            for (int row = 0; row < region.Height; row++)
            {
                int source = (region.Y + row) * frame.GetStride() + region.X * bytesPerPixel;
                Buffer.BlockCopy(frame.GetPixelData(), source, result.GetPixelData(), row * result.GetStride(), rowLength);
            }
            return result;
        }
    }
}
