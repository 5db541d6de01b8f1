/*
 * Immutable carrier from BrightnessDetector.BuildFrame to its IsTamperingDetected. It holds peak
 * levels, peak pixel shares and the two region arrays, whose references are stored as passed.
 */
namespace ImageTampering.Detection
{
    internal class BrightnessFrame : DetectorFrame
    {
		private readonly float brightnessLevel;

		private readonly float backgroundLevel;

		/// <summary>
		/// Holds the share of samples around the frame's histogram peak, which the detector
		/// compares against the background share.
		/// </summary>
		private readonly float brightnessSpread;

		private readonly float backgroundSpread;

		/// <summary>
		/// Filled from the base DarkRegions, which Inspect loads with the reference cells.
		/// </summary>
		private readonly RegionStats[] darkRegions;

		private readonly RegionStats[] lightRegions;

		public float BrightnessLevel()
		{
			return brightnessLevel;
		}

		public float BackgroundLevel()
		{
			return backgroundLevel;
		}

		public float BrightnessSpread()
		{
			return brightnessSpread;
		}

		public float BackgroundSpread()
		{
			return backgroundSpread;
		}

		public RegionStats[] DarkRegions()
		{
			return darkRegions;
		}

		public RegionStats[] LightRegions()
		{
			return lightRegions;
		}

		public BrightnessFrame(float brightnessLevel, float backgroundLevel, float brightnessSpread, float backgroundSpread, RegionStats[] darkRegions, RegionStats[] lightRegions)
		{
			this.brightnessLevel = brightnessLevel;
			this.backgroundLevel = backgroundLevel;
			this.brightnessSpread = brightnessSpread;
			this.backgroundSpread = backgroundSpread;
			this.darkRegions = darkRegions;
			this.lightRegions = lightRegions;
		}
    }
}
