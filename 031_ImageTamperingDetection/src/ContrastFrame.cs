/*
 * Immutable carrier of the current and reference region arrays plus the features' contrast and
 * sharpness values, built by ContrastDetector and HistogramDetector.
 */
namespace ImageTampering.Detection
{
    internal sealed class ContrastFrame : DetectorFrame
    {
		private readonly RegionStats[] darkRegions;

		private readonly RegionStats[] lightRegions;

		private readonly float meanLuma;

		private readonly float spreadLuma;

		public RegionStats[] DarkRegions()
		{
			return darkRegions;
		}

		public RegionStats[] LightRegions()
		{
			return lightRegions;
		}

		public float MeanLuma()
		{
			return meanLuma;
		}

		public float SpreadLuma()
		{
			return spreadLuma;
		}

		/// <summary>
		/// Takes the current (light) regions first, the opposite of the field order.
		/// </summary>
		public ContrastFrame(RegionStats[] lightRegions, RegionStats[] darkRegions, float meanLuma, float spreadLuma)
		{
			this.darkRegions = darkRegions;
			this.lightRegions = lightRegions;
			this.meanLuma = meanLuma;
			this.spreadLuma = spreadLuma;
		}
    }
}
