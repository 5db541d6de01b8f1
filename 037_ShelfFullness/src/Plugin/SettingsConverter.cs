/*
 * Translates the zone's enum settings into numbers: thresholds to percent and check intervals to
 * seconds.
 */
using ShelfFullness.Common;

namespace ShelfFullness.Plugin
{
	public static class SettingsConverter
	{
		public static int ThresholdToPercent(Threshold thresholdOption)
		{
			var result = 0;
			switch (thresholdOption)
			{
				case Threshold.Threshold20:
					result = 20;
					break;
				case Threshold.Threshold40:
					result = 40;
					break;
				case Threshold.Threshold60:
					result = 60;
					break;
				case Threshold.Threshold80:
					result = 80;
					break;
				// A value outside the enum, such as a cast integer, falls back to 40 percent.
				default:
					result = 40;
					break;
			}
			return result;
		}

		public static int CheckIntervalToSeconds(CheckInterval checkIntervalOption)
		{
			var result = 0;
			switch (checkIntervalOption)
			{
				case CheckInterval.CheckInterval5Sec:
					result = 5;
					break;
				case CheckInterval.CheckInterval10Sec:
					result = 10;
					break;
				case CheckInterval.CheckInterval15Sec:
					result = 15;
					break;
				case CheckInterval.CheckInterval30Sec:
					result = 30;
					break;
				case CheckInterval.CheckInterval60Sec:
					result = 60;
					break;
				// A value outside the enum falls back to 30 seconds, not to the 5-second minimum.
				default:
					result = 30;
					break;
			}
			return result;
		}
	}
}
