/*
 * Refines normalized candidate regions into boxes around located fire. Each region is grown by 32
 * input pixels per side and clamped to the unit square, overlapping regions are merged until no
 * two intersect, and each merged area is cropped from the frame in pixels and given to
 * FireRegionLocator. A located box, or the whole crop when nothing is found, is shifted back to
 * frame coordinates and returned as fractions of the frame size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rect = System.Windows.Rect;
using DetectionModels;
using FrameUtils;
using Rectangle = System.Drawing.Rectangle;

namespace FireDetection
{
	internal sealed class RegionFilter : IDisposable
	{
		private readonly FireRegionLocator _locator;

		public RegionFilter()
		{
			_locator = new FireRegionLocator();
		}

		public List<Rect> FilterRegions(FrameContext frame, List<Rect> regions)
		{
			List<Rect> list = new List<Rect>();
			foreach (Rect region in MergeIntersecting(regions.Select(Expand).ToList()))
			{
				int x = (int)(region.X * (float)frame.GetWidth());
				int y = (int)(region.Y * (float)frame.GetHeight());
				int w = (int)(region.Width * (float)frame.GetWidth());
				int h = (int)(region.Height * (float)frame.GetHeight());
				Rectangle cropArea = new Rectangle(x, y, w, h);
				FrameContext new_map = FrameCropper.Crop(frame, cropArea);
				Rect bounds = _locator.Locate(new_map);
				if (bounds == Rect.Empty)
				{
					bounds = new Rect(0.0, 0.0, new_map.GetWidth(), new_map.GetHeight());
				}
				// The locator box is in crop pixels: with a 640-wide frame and a crop at x = 128,
				// a box at x = 10 moves to 138 and then scales to 0.215625.
				bounds.X += x;
				bounds.Y += y;
				bounds.Scale(1f / (float)frame.GetWidth(), 1f / (float)frame.GetHeight());
				list.Add(bounds);
			}
			return list;
		}

		public void Dispose()
		{
			_locator.Dispose();
		}

		/// <summary>
		/// Each pass replaces one intersecting pair with its union, so the count drops by one until
		/// no pair intersects; the passed list is changed in place.
		/// </summary>
		private static IEnumerable<Rect> MergeIntersecting(List<Rect> rects)
		{
			if (rects.Count <= 1)
			{
				return rects;
			}
			while (true)
			{
				Tuple<int, int> pair = FindIntersectingPair(rects);
				if (pair == null)
				{
					break;
				}
				Rect first = rects[pair.Item1];
				Rect second = rects[pair.Item2];
				Rect merged = second;
				merged.Union(first);
				rects.Remove(first);
				rects.Remove(second);
				rects.Add(merged);
			}
			return rects;
		}

		private static Tuple<int, int> FindIntersectingPair(List<Rect> rects)
		{
			for (int i = 0; i < rects.Count; i++)
			{
				for (int j = 0; j < rects.Count; j++)
				{
					// Both orders of each pair are checked and the first match found is returned.
					if (i != j && rects[i].IntersectsWith(rects[j]))
					{
						return new Tuple<int, int>(i, j);
					}
				}
			}
			return null;
		}

		/// <summary>
		/// With a 320 by 320 input the margin is 0.1: rect (0.05, 0.2, 0.1, 0.1) inflates to
		/// (-0.05, 0.1, 0.3, 0.3), and clamping X to 0 keeps width 0.3, so the right edge moves out
		/// to 0.3.
		/// </summary>
		private static Rect Expand(Rect rect)
		{
			System.Drawing.Size size = DetectionSettings.InputSize;
			double width = 32.0 / (float)size.Width;
			size = DetectionSettings.InputSize;
			System.Windows.Size margin = default(System.Windows.Size);
			margin.Width = width;
			margin.Height = 32.0 / (float)size.Height;
			rect.Inflate(margin);
			rect.X = ((rect.X < 0.0) ? 0.0 : rect.X);
			rect.Y = ((rect.Y < 0.0) ? 0.0 : rect.Y);
			rect.Width = ((rect.X + rect.Width > 1.0) ? (1.0 - rect.X) : rect.Width);
			rect.Height = ((rect.Y + rect.Height > 1.0) ? (1.0 - rect.Y) : rect.Height);
			return rect;
		}
	}
}
