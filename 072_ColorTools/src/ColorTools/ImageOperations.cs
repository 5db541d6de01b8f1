/*
 * Converts between Bitmap files and PixelImage buffers and works on their pixels, either copying
 * or in place. It loads, saves, crops by pixel or relative rectangle, drops the fourth byte of
 * 32-bit pixels, and zeroes pixels by a boolean mask or a zone map. Geometry comes from Width,
 * Height, Stride and BitsPerPixel, so each byte offset is row * Stride + column * bytes per pixel.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using GUISDK;
using PixelImage = SerializationMarkers.PixelImage;

namespace ColorTools
{
    public static class ImageOperations
    {
        public static PixelImage LoadImage(String fileName)
        {
            if (String.IsNullOrEmpty(fileName)) throw new ArgumentException("Null or empty string", nameof(fileName));
            // A bare file name such as a.png has an empty directory part and is rejected here, as
            // in SaveImage.
            if (String.IsNullOrWhiteSpace(Path.GetDirectoryName(fileName))) throw new ArgumentException("Can't find directory of the file", nameof(fileName));

            // The bitmap from Image.FromFile is disposed once its pixels have been copied.
            using (var bitmap = (Bitmap) Image.FromFile(fileName))
            {
                return FromBitmap(bitmap);
            }
        }

        public static void SaveImage(PixelImage frame, String fileName)
        {
            if (String.IsNullOrEmpty(fileName)) throw new ArgumentException("Null or empty string", nameof(fileName));
            String directory = Path.GetDirectoryName(fileName);
            if (String.IsNullOrWhiteSpace(directory)) throw new ArgumentException("Can't find directory of the file", nameof(fileName));

            // Creates any missing folders of the target path; an existing folder is left as it is.
            Directory.CreateDirectory(directory);
            var bitmap = BitmapConverter.ToBitmap(frame);
            bitmap.Save(fileName);
            bitmap.Dispose();
        }

        public static PixelImage FromBitmap(Bitmap bitmap, DateTime timestamp = default)
        {
            // The last argument is true whenever the bitmap is not already Format24bppRgb. The
            // resulting PixelImage is always labelled 24 bits per pixel, with the stride the
            // converter reports.
            Byte[] frameData = BitmapConverter.GetFrameData(bitmap, out Int32 frameStep, bitmap.PixelFormat != PixelFormat.Format24bppRgb);
            return new PixelImage(bitmap.Width, bitmap.Height, frameData, timestamp, 24, frameStep);
        }

        public static PixelImage Crop(PixelImage fullImage, Rectangle rect)
        {
            if (fullImage == null) throw new ArgumentNullException(nameof(fullImage));
            if (rect.X + rect.Width > fullImage.Width) throw new ArgumentOutOfRangeException(nameof(rect));
            if (rect.Y + rect.Height > fullImage.Height) throw new ArgumentOutOfRangeException(nameof(rect));
            if (rect.X < 0 || rect.Y < 0 || rect.Width <= 0 || rect.Height <= 0) throw new ArgumentOutOfRangeException(nameof(rect));
            // After the checks above, equal size implies X = Y = 0, so the same instance is
            // returned, not a copy, and its data stays shared with the caller.
            if (fullImage.Width == rect.Width && fullImage.Height == rect.Height) return fullImage;

            Byte[] fullImageData = fullImage.Data;
            Int32 stride = fullImage.Stride;
            Int32 roiWidth = rect.Width;
            Int32 roiHeight = rect.Height;
            Int32 byteCount = fullImage.BitsPerPixel / 8;
            Int32 roiStep = roiWidth * byteCount;
            // Byte offset of the rectangle's top-left pixel; e.g. Y 5, X 10, stride 1920 and 3
            // bytes per pixel give 5 * 1920 + 30 = 9630.
            Int32 offset = rect.Y * stride + rect.X * byteCount;

            Int32 roiOffset = 0;
            // Output rows are packed without padding, so the new stride equals roiStep.
            var roiData = new Byte[roiHeight * roiStep];
            for (Int32 y = 0; y < roiHeight; y++)
            {
                Buffer.BlockCopy(fullImageData, offset, roiData, roiOffset, roiStep);
                roiOffset += roiStep;
                offset += stride;
            }

            return new PixelImage(roiWidth, roiHeight, roiData, fullImage.Timestamp, fullImage.BitsPerPixel, roiStep);
        }

        public static PixelImage CropRelative(PixelImage fullImage, System.Windows.Rect relativeZoomRoi)
        {
            // Fractions of the image size become pixels, each clamped to size - 1; e.g. width 640
            // with relative X 0.25 and width 0.5 gives X 160 and width 320. Width and height never
            // reach the full size, so Crop always copies. At width 100, X 0.5 with width 0.6 gives
            // 50 + 60 > 100, and Crop throws.
            Int32 nXDst = (Int32)Math.Min(relativeZoomRoi.X * fullImage.Width, fullImage.Width - 1);
            Int32 nYDst = (Int32)Math.Min(relativeZoomRoi.Y * fullImage.Height, fullImage.Height - 1);
            Int32 nWDst = (Int32)Math.Min(relativeZoomRoi.Width * fullImage.Width, fullImage.Width - 1);
            Int32 nHDst = (Int32)Math.Min(relativeZoomRoi.Height * fullImage.Height, fullImage.Height - 1);

            var pixelRect = new Rectangle(nXDst, nYDst, nWDst, nHDst);
            return Crop(fullImage, pixelRect);
        }

        public static PixelImage ToBgr24(PixelImage image32)
        {
            if (image32 == null) throw new ArgumentNullException(nameof(image32));
            if (image32.BitsPerPixel != 32) throw new ArgumentOutOfRangeException(nameof(image32));
            // Only tightly packed 32-bit images with exactly Stride * Height bytes are accepted.
            if (image32.Stride != 4 * image32.Width) throw new ArgumentOutOfRangeException(nameof(image32));
            if (image32.Data.Length != image32.Stride * image32.Height) throw new ArgumentOutOfRangeException(nameof(image32));

            Int32 width = image32.Width;
            Int32 height = image32.Height;
            Int32 stride32 = image32.Stride;

            Int32 stride24 = width * 3;

            var res = new Byte[height * stride24];
            for (Int32 y = 0; y < height; y++)
            {
                Int32 ofs24 = y * stride24;
                Int32 ofs32 = y * stride32;
                for (Int32 x = 0; x < width; x++)
                {
                    Int32 pos24 = ofs24 + x * 3;
                    Int32 pos32 = ofs32 + x * 4;
                    // Keeps bytes 0 to 2 of each 4-byte pixel in their order and drops byte 3;
                    // e.g. pixel x 2 of row 1 at width 4 is read from 16 + 8 = 24 and written to
                    // 12 + 6 = 18.
                    res[pos24 + 0] = image32.Data[pos32 + 0];
                    res[pos24 + 1] = image32.Data[pos32 + 1];
                    res[pos24 + 2] = image32.Data[pos32 + 2];
                }
            }

            return new PixelImage(image32.Width, image32.Height, res, image32.Timestamp, 24, stride24);
        }

        /// <summary>
        /// Mask entries are row-major, one per pixel. A false entry zeroes every byte of that pixel
        /// in place, and a true entry leaves it unchanged; e.g. at width 4, entry 6 is row 1,
        /// column 2.
        /// </summary>
        public static void ApplyMask(PixelImage image, System.Collections.Generic.IReadOnlyList<Boolean> mask)
        {
            if (image == null) throw new ArgumentNullException(nameof(image));
            if (mask == null) throw new ArgumentNullException(nameof(mask));

            Int32 maskSize = mask.Count;

            if (maskSize != image.Width * image.Height) throw new ArgumentOutOfRangeException(nameof(mask), "Mask should have same size as image area");

            Int32 count = image.BitsPerPixel / 8;
            for (Int32 i = 0; i < maskSize; i++)
            {
                if (mask[i]) continue;

                // The offset uses Stride for the row, so padding at the end of rows is skipped.
                Int32 ofs = (i / image.Width) * image.Stride + (i % image.Width) * count;
                for (Int32 p = 0; p < count; p++)
                    image.Data[ofs + p] = 0;
            }
        }

        public static void ApplyMask(PixelImage image, ZoneBase zone)
        {
            if (image == null) throw new ArgumentNullException(nameof(image));
            if (zone == null) throw new ArgumentNullException(nameof(zone));

            Int32 mapWidth = zone.MapWidth;
            Int32 mapHeight = zone.MapHeight;

            // Maps image coordinates onto the zone grid; e.g. image width 640 over map width 64
            // gives xScale 10, so x 37 reads map column 3. The indices below are clamped to the
            // last row or column in case rounding overshoots.
            Double xScale = (Double)image.Width / mapWidth;
            Double yScale = (Double)image.Height / mapHeight;

            Int32 stride = image.Stride;

            for (Int32 y = 0; y < image.Height; y++)
            {
                Int32 ofs = stride * y;
                for (Int32 x = 0; x < image.Width; x++)
                {
                    var hMapIdx = (Int32)(y / yScale) < mapHeight ? (Int32)(y / yScale) : mapHeight - 1;
                    var wMapIdx = (Int32)(x / xScale) < mapWidth ? (Int32)(x / xScale) : mapWidth - 1;

                    // A zero cell clears the first three bytes of the pixel; a fourth byte of a
                    // 32-bit pixel is kept.
                    if (zone.Map[hMapIdx, wMapIdx] == 0)
                    {
                        image.Data[ofs + 0] = 0;
                        image.Data[ofs + 1] = 0;
                        image.Data[ofs + 2] = 0;
                    }

                    // Steps by the bytes per pixel of the image.
                    ofs += image.BitsPerPixel / 8;
                }
            }
        }
    }
}
