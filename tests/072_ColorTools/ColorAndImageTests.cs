using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using ColorTools;
using Gardalor.Analysis;
using SerializationMarkers;
using Xunit;

namespace Tests.ColorToolsPart
{
    public class ColorAndImageTests
    {
        [Fact]
        public void ColorMath_ConvertsRgbHsvLabAndMeasuresDistances()
        {
            ColorMath.RgbToHsv((byte)255, (byte)0, (byte)255, out var h, out var s, out var v);
            Assert.Equal(300, h, 6);
            Assert.Equal(1, s, 6);
            Assert.Equal(1, v, 6);
            ColorMath.HsvToRgb(120, 1, 1, out var r, out var g, out var b);
            Assert.Equal(new byte[] { 0, 255, 0 }, new[] { r, g, b });
            ColorMath.HsvToRgb(210, 0.5, 0.8, out r, out g, out b);
            ColorMath.RgbToHsv(r, g, b, out h, out s, out v);
            Assert.InRange(h, 209, 211);

            ColorMath.RgbToLab(255, 255, 255, out var l1, out var a1, out var b1);
            ColorMath.RgbToLab(0, 0, 0, out var l2, out var a2, out var b2);
            Assert.Equal(100, l1, 0);
            Assert.InRange(Math.Abs(a1) + Math.Abs(b1), 0, 0.5);
            Assert.Equal(100, ColorMath.DeltaE(l1, a1, b1, l2, a2, b2), 0);
            Assert.Equal(5, ColorMath.ColorDistance(0, 0, 0, 3, 4, 0), 6);
            Assert.True(ColorMath.IsAchromatic(0, 0.05, 0.9));
            Assert.Equal(100, ColorMath.ColorDifference(0, 1, 1, 0, 0, 0.5));

            ColorLookupTable.BuildTable();
            ColorMath.RgbToLab(200, 100, 50, out var l, out var a, out var bb);
            ColorLookupTable.LookupExact(200, 100, 50, out var lx, out var ax, out var bx);
            Assert.Equal(l, lx, 3);
            ColorLookupTable.LookupInterpolated(201, 101, 51, out var li, out _, out _);
            Assert.InRange(li, l, l + 1);

            var color = ObjectColor.Create(new ObjectColor(10, 20, 30).Serialize());
            Assert.Equal(new[] { 10f, 20f, 30f }, new[] { color.R, color.G, color.B });
            Assert.Null(ObjectColor.Create(new byte[5]));
        }

        [Fact]
        public void ImageOperations_CropMaskConvertSaveLoadAndWarp()
        {
            var bitmap = new Bitmap(4, 3, PixelFormat.Format24bppRgb);
            for (int y = 0; y < 3; y++)
                for (int x = 0; x < 4; x++)
                    bitmap.SetPixel(x, y, Color.FromArgb(10 * x, 20 * y, 100));
            var image = ImageOperations.FromBitmap(bitmap);
            Assert.Equal(24, image.BitsPerPixel);
            Assert.Equal(new byte[] { 100, 40, 10 }, Slice(image.Data, 2 * image.Stride + 3, 3));

            var crop = ImageOperations.Crop(image, new Rectangle(1, 1, 2, 2));
            Assert.Equal(6, crop.Stride);
            Assert.Equal(new byte[] { 100, 20, 10, 100, 20, 20 }, Slice(crop.Data, 0, 6));
            Assert.Throws<ArgumentOutOfRangeException>(() => ImageOperations.Crop(image, new Rectangle(3, 0, 2, 1)));
            ImageOperations.ApplyMask(crop, new[] { true, false, true, true });
            Assert.Equal(new byte[] { 0, 0, 0 }, Slice(crop.Data, 3, 3));
            var padded = new PixelImage(1, 2, new byte[] { 1, 2, 3, 0, 4, 5, 6, 0 }, DateTime.MinValue, 24, 4);
            ImageOperations.ApplyMask(padded, new[] { true, false });
            Assert.Equal(new byte[] { 1, 2, 3, 0, 0, 0, 0, 0 }, padded.Data);

            var bgr = ImageOperations.ToBgr24(new PixelImage(2, 1, new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }, DateTime.MinValue, 32, 8));
            Assert.Equal(new byte[] { 1, 2, 3, 5, 6, 7 }, bgr.Data);

            var file = Path.Combine(Path.GetTempPath(), "072_" + Guid.NewGuid().ToString("N"), "frame.png");
            ImageOperations.SaveImage(image, file);
            var loaded = ImageOperations.LoadImage(file);
            Assert.Equal(Slice(image.Data, 2 * image.Stride, 12), Slice(loaded.Data, 2 * loaded.Stride, 12));
            Directory.Delete(Path.GetDirectoryName(file), true);

            var red = new Bitmap(10, 10);
            using (var graphics = Graphics.FromImage(red))
                graphics.Clear(Color.Red);
            var warped = PerspectiveWarp.WarpQuad(red, new Point(0, 0), new Point(8, 0), new Point(0, 6), new Point(8, 6));
            Assert.Equal(new Size(8, 6), warped.Size);
            Assert.Equal(Color.Red.ToArgb(), warped.GetPixel(4, 3).ToArgb());

            // Opaque red on the left, transparent black on the right: the edge pixel takes a quarter
            // of the red and alike a quarter of the alpha.
            var half = new Bitmap(10, 10);
            using (var graphics = Graphics.FromImage(half))
            {
                graphics.Clear(Color.FromArgb(0, 0, 0, 0));
                graphics.FillRectangle(Brushes.Red, 0, 0, 4, 10);
            }
            var blended = PerspectiveWarp.WarpQuad(half, new Point(0, 0), new Point(8, 0), new Point(0, 6), new Point(8, 6));
            Assert.Equal(Color.FromArgb(63, 63, 0, 0).ToArgb(), blended.GetPixel(3, 2).ToArgb());
        }

        [Fact]
        public void PerspectiveCalculator_GivesSpeedAndAccelerationByRow()
        {
            // Heights 0.4 at the top row and 0.2 at row 0.2 meet at a horizon 0.4 of the frame up.
            var converging = new PerspectiveCalculator(new PerspectiveSettings { H1 = 0.4, Y1 = 0, H2 = 0.2, Y2 = 0.2 });
            Assert.Equal(40, converging.ComputeVelocity(100, 100), 6);
            Assert.Equal(20, converging.ComputeVelocity(100, 80), 6);
            Assert.Equal(0, converging.ComputeVelocity(100, 50));
            Assert.Equal(0.4 * 0.4 / 6 * 10000, converging.ComputeAcceleration(100, 100), 6);
            Assert.Equal(0.4 * 0.4 / 6 * 10000 / 4, converging.ComputeAcceleration(100, 80), 6);

            var flat = new PerspectiveCalculator(new PerspectiveSettings { H1 = 0.3, Y1 = 0.2, H2 = 0.3, Y2 = 0.8 });
            Assert.Equal(30, flat.ComputeVelocity(100, 10), 3);
            Assert.Equal(30, flat.ComputeVelocity(100, 90), 3);
        }

        private static byte[] Slice(byte[] data, int offset, int count)
        {
            var result = new byte[count];
            Array.Copy(data, offset, result, 0, count);
            return result;
        }
    }
}
