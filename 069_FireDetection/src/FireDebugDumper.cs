/*
 * Writes per-frame debug images of the fire detection stages, one folder per stage selected in the
 * flag mask. When any flag is set, each selected stage gets a 24-bit bitmap into which image
 * pixels are copied where that stage's map value exceeds 0.5. The Rects image copies every pixel
 * and outlines the fire bounds in red. Files are named by a frame counter that advances only on
 * calls that dump something.
 */
using System.Windows;
using System.Drawing;
using System.Drawing.Imaging;
using SmokeFireDetector.Server.Utils;
using DetectionModels;

namespace FireDetection
{
	internal class FireDebugDumper
	{
		private readonly FireDebugFlag _flags;

		private int _frameIndex;

		public FireDebugDumper(FireDebugFlag flags)
		{
			_flags = flags;
			_frameIndex = 0;
		}

		public unsafe void Dump(RgbImage image, ProbabilityMap colorMap, ProbabilityMap temporalMap, ProbabilityMap spatialMap, ProbabilityMap fireMap, Int32Rect fireBounds)
		{
			if (_flags == FireDebugFlag.None)
			{
				return;
			}
			int width = image.Width;
			int height = image.Height;
			Bitmap colorBitmap = null;
			Bitmap temporalBitmap = null;
			Bitmap spatialBitmap = null;
			Bitmap fireBitmap = null;
			Bitmap rectBitmap = null;
			// The flags are a bit mask, so each stage is tested on its own and any combination can
			// be dumped in one call.
			bool dumpColors = (_flags & FireDebugFlag.Colors) != FireDebugFlag.None;
			bool dumpTemporal = (_flags & FireDebugFlag.Temporal) != FireDebugFlag.None;
			bool dumpSpatial = (_flags & FireDebugFlag.Spatial) != FireDebugFlag.None;
			bool dumpFire = (_flags & FireDebugFlag.Fire) != FireDebugFlag.None;
			bool dumpRect = (_flags & FireDebugFlag.Rect) != FireDebugFlag.None;
			if (dumpColors)
			{
				colorBitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb);
			}
			if (dumpTemporal)
			{
				temporalBitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb);
			}
			if (dumpSpatial)
			{
				spatialBitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb);
			}
			if (dumpFire)
			{
				fireBitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb);
			}
			if (dumpRect)
			{
				rectBitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb);
			}
			int stride = image.Stride;
			
			for (int i = 0; i < height; i++)
			{
				for (int j = 0; j < width; j++)
				{
					// The image is read as 3 bytes per pixel in blue, green, red order with rows
					// stride bytes apart, while the maps are indexed densely by j + i * width, so
					// each map must hold width * height values; with stride 964 and width 320,
					// pixel (2, 1) is at byte 970 and map index 322.
					int offset = stride * i + 3 * j;
					
					var b = image.Pixels[offset];
					var g = image.Pixels[offset + 1];
					var r = image.Pixels[offset + 2];

					if (dumpColors && colorMap.Values[j + i * width] > 0.5)
					{
						colorBitmap.SetPixel(j, i, Color.FromArgb(255, r, g, b));
					}
					if (dumpTemporal && temporalMap.Values[j + i * width] > 0.5)
					{
						temporalBitmap.SetPixel(j, i, Color.FromArgb(255, r, g, b));
					}
					if (dumpSpatial && spatialMap.Values[j + i * width] > 0.5)
					{
						spatialBitmap.SetPixel(j, i, Color.FromArgb(255, r, g, b));
					}
					if (dumpFire && fireMap.Values[j + i * width] > 0.5)
					{
						fireBitmap.SetPixel(j, i, Color.FromArgb(255, r, g, b));
					}
					// The Rects image takes every pixel unfiltered, so the rectangle drawn later
					// sits on a full copy of the frame.
					if (dumpRect)
					{
						rectBitmap.SetPixel(j, i, Color.FromArgb(255, r, g, b));
					}
				}
			}
			if (dumpRect)
			{
				using (Graphics graphics = Graphics.FromImage(rectBitmap))
				{
					// Draws only an outline, in the same pixel coordinates as the image.
					graphics.DrawRectangle(new Pen(Color.Red), fireBounds.X, fireBounds.Y, fireBounds.Width, fireBounds.Height);
				}
				SaveBitmap(rectBitmap, "Rects", _frameIndex);
			}
			if (dumpColors)
			{
				SaveBitmap(colorBitmap, "ColoredPixels", _frameIndex);
			}
			if (dumpTemporal)
			{
				SaveBitmap(temporalBitmap, "TemporalPixels", _frameIndex);
			}
			if (dumpSpatial)
			{
				SaveBitmap(spatialBitmap, "SpatialPixels", _frameIndex);
			}
			if (dumpFire)
			{
				SaveBitmap(fireBitmap, "FirePixels", _frameIndex);
			}
			_frameIndex++;
		}

		public static void SaveBitmap(Bitmap bitmap, string folder, int index)
		{
			// The index is zero-padded to six digits, so frame 7 is written as 000007.bmp inside
			// the stage's folder.
			string path = PathHelper.Combine(folder, $"{index:D6}.bmp");
			bitmap.Save(path, ImageFormat.Jpeg);
			// The bitmap is disposed after saving, so callers must not use it once it is passed
			// in.
			bitmap.Dispose();
		}
	}
}
