using System;
using Gardalor.NewArchive;

namespace ArchiveStorage
{
	/// <summary>The share of the archive's drives a channel's recorded data takes (the catalogue's sizes).</summary>
	public class ArchiveStatisticHandler
	{
		private readonly ArchiveManager _manager;

		public ArchiveStatisticHandler(ArchiveManager manager)
		{
			_manager = manager;
		}

		/// <summary>Percent of the archive's total size used by the channel (the catalogue keeps one size per channel, of all media).</summary>
		public double GetPercentUsedSpaceForChannel(Guid channelId, MediaTypes mediaType)
		{
			long totalMb = _manager.GetTotalSizeMb();
			return totalMb <= 0 ? 0.0 : _manager.GetChannelSize(channelId) * 100.0 / (totalMb * 1024.0 * 1024.0);
		}
	}
}
