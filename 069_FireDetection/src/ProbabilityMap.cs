/*
 * Holds one double per pixel in a row-major array indexed x + y * Width, with Data exposing that
 * same array; the copy constructor gives the new map its own array so later changes don't affect
 * the source.
 */
using System;
using System.Windows;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace FireDetection
{
	internal class ProbabilityMap
	{
		public readonly int Width;

		public readonly int Height;

		public readonly double[] Values;

		public double[] Data => Values;

		public ProbabilityMap(int width, int height)
		{
			Width = width;
			Height = height;
			Values = new double[Width * Height];
		}

		public ProbabilityMap(ProbabilityMap source)
		{
			Width = source.Width;
			Height = source.Height;
			Values = new double[Width * Height];
			Array.Copy(source.Values, Values, source.Values.Length);
		}
	}
}
