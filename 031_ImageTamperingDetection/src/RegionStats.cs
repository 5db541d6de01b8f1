/*
 * Statistics for one image region: a mean, a count of positive samples out of a total, and binned
 * counts with their bin size.
 */
namespace ImageTampering.Detection
{
    public sealed class RegionStats
    {
		private readonly float mean;

		private readonly int positiveCount;

		private readonly int sampleTotal;

		private readonly int[] bins;

		private readonly int binSize;

		public float Mean()
		{
			return mean;
		}

		public int PositiveCount()
		{
			return positiveCount;
		}

		public int SampleTotal()
		{
			return sampleTotal;
		}

		/// <summary>
		/// Uses float division, so a zero total gives NaN or infinity rather than an exception.
		/// </summary>
		public float PositiveRatio()
		{
			return (float)PositiveCount() / (float)SampleTotal();
		}

		public int[] Bins()
		{
			return bins;
		}

		public int BinSize()
		{
			return binSize;
		}

		public RegionStats(float mean, int positiveCount, int sampleTotal, int[] bins, int binSize)
		{
			this.mean = mean;
			this.positiveCount = positiveCount;
			this.sampleTotal = sampleTotal;
			this.bins = bins;
			this.binSize = binSize;
		}

		/// <summary>
		/// Deep copy: bins gets a fresh array, so a snapshot does not change when the source's bins
		/// do.
		/// </summary>
		public RegionStats(RegionStats other)
		{
			mean = other.Mean();
			positiveCount = other.PositiveCount();
			sampleTotal = other.SampleTotal();
			bins = other.Bins();
			binSize = other.BinSize();
			bins = new int[other.Bins().Length];
			System.Array.Copy(other.Bins(), Bins(), other.Bins().Length);
		}
    }
}
