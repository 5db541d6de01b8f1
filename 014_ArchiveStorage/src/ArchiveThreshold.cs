/*
 * Pairs a storage's settings with a percentage threshold value.
 */
namespace ArchiveStorage
{
	class ArchiveThreshold
	{
		public IArchiveStorage Settings;
		public double ThresholdPercent;
	}
}
