/*
 * Immutable rectangle with double X, Y, Width and Height, fixed by the constructor.
 */
namespace AlertZoneRules
{
	internal sealed class RegionBox
	{
		public RegionBox(double x, double y, double width, double height)
		{
			X = x;
			Y = y;
			Width = width;
			Height = height;
		}

		public double X { get; }
		public double Y { get; }
		public double Width { get; }
		public double Height { get; }
	}
}
