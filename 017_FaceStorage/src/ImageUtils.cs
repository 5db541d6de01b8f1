/*
 * Helpers that work in normalized 0..1 coordinates. One keeps the rectangles whose center falls on
 * a set cell of a grid mask, one computes the bounding box of a zone's marked cells, and one
 * encodes a frame as JPEG bytes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows;
using ArchiveSearch;
using ArchiveQueries;
using ArchiveQueries;
using Rect = System.Windows.Rect;
using ZoneBase = GUISDK.ZoneBase;

namespace FaceStorage
{
    public static class ImageUtils
    {
        /// <summary>
        /// The mask is indexed [row, column], and the rectangles are normalized to the frame.
        /// Example: X 0.2 and Width 0.2 give a center of 0.3, which with gridW 10 is column 3.
        /// </summary>
        public static List<Rect> FilterRectsByMask(List<Rect> rects, byte[,] mask)
        {
            var result = new List<Rect>(rects.Count);
            int gridH = mask.GetLength(0);
            int gridW = mask.GetLength(1);
            foreach (var center in rects)
            {
                double normCenterX = center.X + center.Width / 2;
                double normCenterY = center.Y + center.Height / 2;

                // Clamps to the last cell, since a center of 1.0 would map to gridW. For
                // example, with x 1.0 and gridW 10, Floor(10.0) is 10, which becomes 9.
                int gridCenterX = Math.Min((int) Math.Floor(normCenterX * gridW), gridW - 1);
                int gridCenterY = Math.Min((int) Math.Floor(normCenterY * gridH), gridH - 1);

                if (mask[gridCenterY, gridCenterX] != 0)
                    result.Add(center);
            }

            return result;
        }

        /// <summary>
        /// Each cell marked 1 contributes its lower-right corner, (c+1)/MapWidth. The minimum is
        /// then moved back one cell step to reach that cell's left or top edge. Example: MapWidth 4
        /// with columns 1 and 2 marked gives corners 0.5 and 0.75, so minX is 0.25 and the width is
        /// 0.5.
        /// </summary>
        public static Rect GetZoneBounds(ZoneBase zone)
        {
            double minX = double.MaxValue,
                minY = double.MaxValue,
                maxX = double.MinValue,
                maxY = double.MinValue;
            double stepCol = 1.0 / zone.MapWidth;
            double stepRow = 1.0 / zone.MapHeight;
            for (int r = 0; r < zone.MapHeight; ++r)
            for (int c = 0; c < zone.MapWidth; ++c)
                if (zone.Map[r, c] == 1)
                {
                    double zoneVertexX = (double) (c + 1) / zone.MapWidth;
                    double zoneVertexY = (double) (r + 1) / zone.MapHeight;

                    if (zoneVertexX < minX)
                        minX = zoneVertexX;
                    if (zoneVertexY < minY)
                        minY = zoneVertexY;
                    if (zoneVertexX > maxX)
                        maxX = zoneVertexX;
                    if (zoneVertexY > maxY)
                        maxY = zoneVertexY;
                }

            minX -= stepCol;
            minY -= stepRow;

            return new Rect(minX, minY, maxX - minX, maxY - minY);
        }

        /// <summary>
        /// Quality is on a 0..100 scale, with 85 as the default, and is passed as a long for the
        /// JPEG quality parameter.
        /// </summary>
        public static byte[] EncodeToJpeg(FaceTemplate frame, long quality = 85)
        {
            var jgpEncoder = ImageCodecInfo.GetImageDecoders().First(o => o.FormatID == ImageFormat.Jpeg.Guid);
            var encoderParameters = new EncoderParameters(1);
            encoderParameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);

            using (Bitmap b = BitmapConverter.ToBitmap(frame))
            {
                using (var msCover = new MemoryStream())
                {
                    b.Save(msCover, jgpEncoder, encoderParameters);
                    // ToArray copies the encoded bytes out before the stream and bitmap are
                    // disposed.
                    return msCover.ToArray();
                }
            }
        }
    }
}
