/*
 * Keeps archive time intervals grouped by channel id and folds each new batch into what is stored.
 * Added intervals are grouped by ChannelId and each group is collapsed by
 * ArchiveIntervalMerger.CollapseOverlaps. A channel seen for the first time takes that list as is,
 * while a known channel has it merged with its stored list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Archiving;

namespace App.Archiving {
public sealed class IntervalCache {
  private readonly Dictionary<Guid, List<ArchiveDateTimeInterval>> intervalsByChannel;

public IntervalCache() {
	intervalsByChannel = new Dictionary<Guid, List<ArchiveDateTimeInterval>>();
}

/// <summary>
/// Builds a new flat list across all channels, so the order between channels follows dictionary
/// enumeration rather than time.
/// </summary>
public List<ArchiveDateTimeInterval> GetAllIntervals() => intervalsByChannel
	.SelectMany(channelToIntervals => channelToIntervals.Value)
	.ToList();

public void AddIntervals(List<ArchiveDateTimeInterval> a) {
foreach (var (channelId, intervals) in ConvertIntervals(a
		.GroupBy(interval => interval.ChannelId)
		.ToDictionary(channelToInterval => channelToInterval.Key))) {
	// A channel that appears more than once in one batch is handled once here, because the
	// grouping has already combined its intervals.
	if (intervalsByChannel.ContainsKey(channelId))
		MergeChannelIntervals(channelId, intervals);
	else
		intervalsByChannel[channelId] = intervals;
}
}

private static Dictionary<Guid, List<ArchiveDateTimeInterval>> ConvertIntervals(Dictionary<Guid, IGrouping<Guid, ArchiveDateTimeInterval>> a) {
	Dictionary<Guid, List<ArchiveDateTimeInterval>> result = new Dictionary<Guid, List<ArchiveDateTimeInterval>>();
	foreach (var (channelId, channelIntervals) in a) {
		List<ArchiveDateTimeInterval> archiveDateTimeIntervals = ArchiveIntervalMerger.CollapseOverlaps(channelIntervals.ToList());
		result[channelId] = archiveDateTimeIntervals;
	}
	return result;
}

private void MergeChannelIntervals(Guid channelId, List<ArchiveDateTimeInterval> newIntervals) {
	List<ArchiveDateTimeInterval> oldIntervals = intervalsByChannel[channelId];
	List<ArchiveDateTimeInterval> resultIntervals = ArchiveIntervalMerger.MergeIntervals(oldIntervals, newIntervals);

	// The dictionary entry points to the merger's result from here on.
	intervalsByChannel[channelId] = resultIntervals;
}
}
}
