/*
 * Tests whether a normalized rectangle's centre falls on a non-zero cell of a zone mask indexed
 * row by column, clamping centres outside the mask to the nearest edge cell.
 */
using System;
using System.Windows;

namespace AlertZoneRules
{
	internal static class ZoneMaskHelper
	{
		public static bool IsInZone(Rect rect, byte[,] map)
		{
			int maskHeight = map.GetLength(0);
			int maskWidth = map.GetLength(1);
			double x = rect.X + rect.Width / 2;
			double y = rect.Y + rect.Height / 2;
			int i = (int)(x * maskWidth);
			int j = (int)(y * maskHeight);
			i = Math.Min(Math.Max(i, 0), maskWidth - 1);
			j = Math.Min(Math.Max(j, 0), maskHeight - 1);
			return map[j, i] != 0;
		}
	}
}
