/*
 * Immutable carrier from ExposureDetector.BuildFrame to its IsTamperingDetected. It holds the
 * darker and brighter pixel ratios, two region arrays and the reference pixels, all kept as passed
 * references.
 */
namespace ImageTampering.Detection
{
    public class ExposureFrame : DetectorFrame
    {
		private readonly float darkRatio;

		private readonly float brightRatio;

		/// <summary>
		/// ExposureDetector fills this with the fraction of true entries in the block mask.
		/// </summary>
		private readonly float meanLuma;

		private readonly RegionStats[] lightRegions;

		private readonly RegionStats[] shadowRegions;

		/// <summary>
		/// Holds the reference frame pixels, which the detector copies into its saved background.
		/// </summary>
		private readonly byte[] frameBackground;

		public float DarkRatio()
		{
			return darkRatio;
		}

		public float BrightRatio()
		{
			return brightRatio;
		}

		public float MeanLuma()
		{
			return meanLuma;
		}

		public RegionStats[] LightRegions()
		{
			return lightRegions;
		}

		public RegionStats[] ShadowRegions()
		{
			return shadowRegions;
		}

		public byte[] FrameBackground()
		{
			return frameBackground;
		}

		public ExposureFrame(float darkRatio, float brightRatio, float meanLuma, RegionStats[] lightRegions, RegionStats[] shadowRegions, byte[] frameBackground)
		{
			this.darkRatio = darkRatio;
			this.brightRatio = brightRatio;
			this.meanLuma = meanLuma;
			this.lightRegions = lightRegions;
			this.shadowRegions = shadowRegions;
			this.frameBackground = frameBackground;
		}
    }
}
