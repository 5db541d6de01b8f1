/*
 * Writes debug PNG images. One method colours a label array from a small fixed palette. The other
 * paints a foreground map red on a bitmap shaped like a frame and outlines normalized boxes on it.
 */
using System.Collections.Generic;
using System.Drawing;

namespace AbandonedObjectDetection
{
    static class DebugImageWriter
    {
        /// <summary>
        /// Negative values are drawn dark gray, and values 0 to 6 pick from the palette, with 0 as
        /// white. A value of 7 or more is outside the list and throws. arr must hold width * height
        /// entries in row-major order.
        /// </summary>
        private static void SaveToFile(
            IReadOnlyList<int> arr,
            int width,
            int height,
            string fileName
        )
        {
            var colors = new List<Color>
            {
                Color.White,
                Color.CornflowerBlue,
                Color.Red,
                Color.LawnGreen,
                Color.Blue,
                Color.Orange,
                Color.ForestGreen,
            };

            var bmp = new Bitmap(width, height);
            for (var i = 0; i < height; i++)
            {
                for (var j = 0; j < width; j++)
                {
                    var indx = i * width + j;
                    var color = arr[indx] < 0 ? Color.DarkGray : colors[arr[indx]];
                    bmp.SetPixel(j, i, color);
                }
            }

            bmp.Save(fileName);
            bmp.Dispose();
        }

        /// <summary>
        /// Draws the same way as BlobDetector.SaveBlobFrame: normalized boxes are multiplied by the
        /// frame size and truncated to pixels. The file is named from i zero-padded to five digits,
        /// so the same i overwrites the same file.
        /// </summary>
        public static void SaveDetectionFrame(
            ImageInfo frameWithMask,
            int[] map,
            List<BoundingBox> rects,
            int i
        )
        {
            var cadrWidthWithMask = frameWithMask.GetWidth();
            var cadrHeightWithMask = frameWithMask.GetHeight();
            var backBmp = BitmapFactory.CreateBitmap(cadrWidthWithMask, cadrHeightWithMask, frameWithMask.GetPixelFormat());

            for (var ii = 0; ii < cadrHeightWithMask; ii++)
            {
                for (var jj = 0; jj < cadrWidthWithMask; jj++)
                {
                    var indx = ii * cadrWidthWithMask + jj;
                    if (map[indx] > 0)
                    {
                        backBmp.SetPixel(jj, ii, Color.Red);
                    }
                }
            }

            var g = Graphics.FromImage(backBmp);

            foreach (var m in rects)
            {
                g.DrawRectangle(
                    new Pen(Color.BlueViolet),
                    new Rectangle(
                        (int)(m.Position.X * cadrWidthWithMask),
                        (int)(m.Position.Y * cadrHeightWithMask),
                        (int)(m.Extent.Width * cadrWidthWithMask),
                        (int)(m.Extent.Height * cadrHeightWithMask)));
            }

            backBmp.Save($@"c:\temp\1\{i:D5}fr.png");
            backBmp.Dispose();
        }
    }
}
