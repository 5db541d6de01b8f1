/*
 * Holds a fixed cell width and height, which the constructor sets once and two getters read back.
 */
using Gardalor.Analysis.TrackerNS;

namespace HeatmapTracking
{
	public class CellLayout
	{
		private readonly int cellWidth;
		private readonly int cellHeight;

		public int GetCellWidth()
		{
			return cellWidth;
		}

		public int GetCellHeight()
		{
			return cellHeight;
		}

		public CellLayout(int p, int q)
		{
			cellWidth = p;
			cellHeight = q;
		}
	}
}
