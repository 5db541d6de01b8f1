/*
 * Scales a size down so its longer side equals maxValue, keeping the aspect ratio. A size already
 * below maxValue on both sides is returned unchanged.
 */
using System.Drawing;

namespace ShelfFullness.Plugin
{
	public static class ScaleUtility
	{
		public static Size ScaleToFit(Size size, int maxValue)
		{
			if (size.Width < maxValue && size.Height < maxValue)
			{
				return size;
			}
			if (!(size.Width < size.Height))
			{
				// Example: 1920x1080 with a maxValue of 640 gives 640x360.
				int num = (int)((float)size.Height / (float)size.Width * maxValue);
				return new Size(maxValue, num);
			}
			return new Size((int)((float)size.Width / (float)size.Height * maxValue), (int)maxValue);
		}
	}
}
