using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Gardalor.Archiving;

namespace App.Archiving
{
    /// <summary>
    /// Serves archive intervals of channels from the day-precision cache (IntervalCache) and asks
    /// the archive servers (IRemoteArchiveIntervalsReceiver) only for the days of a channel that
    /// were never asked for.
    /// </summary>
    internal class ArchiveIntervalsCoordinator
    {
        private readonly AppServices.IRemoteArchiveIntervalsReceiver _receiver;
        private readonly AppServices.IServersFeaturesProvider _serversFeaturesProvider;
        private readonly IntervalCache _cache = new IntervalCache();
        private readonly Dictionary<Guid, List<ArchiveDateTimeInterval>> _askedRanges = new Dictionary<Guid, List<ArchiveDateTimeInterval>>();
        private readonly object _lock = new object();

        public ArchiveIntervalsCoordinator(AppServices.IRemoteArchiveIntervalsReceiver receiver, AppServices.IServersFeaturesProvider serversFeaturesProvider)
        {
            _receiver = receiver;
            _serversFeaturesProvider = serversFeaturesProvider;
        }

        public async Task<List<ArchiveDateTimeInterval>> GetArchiveIntervalsAsync(List<Guid> channels, DateTime fromTimeUtc, DateTime toTimeUtc)
        {
            var requested = new ArchiveDateTimeInterval(fromTimeUtc.Date, toTimeUtc.Date, Guid.Empty);
            List<Guid> toAsk;
            lock (_lock)
                toAsk = channels.Where(channel => !IsAsked(channel, requested)).ToList();

            if (toAsk.Count > 0)
            {
                List<ArchiveDateTimeInterval> received = await _receiver.GetIntervalsAsync(toAsk, fromTimeUtc, toTimeUtc).ConfigureAwait(false);
                lock (_lock)
                {
                    _cache.AddIntervals(received.OrderBy(interval => interval.StartArchiveDateTime).ToList());
                    foreach (Guid channel in toAsk)
                    {
                        if (!_askedRanges.TryGetValue(channel, out var ranges))
                            _askedRanges[channel] = ranges = new List<ArchiveDateTimeInterval>();
                        _askedRanges[channel] = ArchiveIntervalMerger.MergeIntervals(ranges, new List<ArchiveDateTimeInterval> { new ArchiveDateTimeInterval(fromTimeUtc, toTimeUtc, channel) })
                            .OrderBy(range => range.StartArchiveDateTime).ToList();
                    }
                }
            }

            lock (_lock)
            {
                var result = _cache.GetAllIntervals()
                    .Where(interval => channels.Contains(interval.ChannelId)
                                       && interval.EndArchiveDateTime >= fromTimeUtc.Date
                                       && interval.StartArchiveDateTime <= toTimeUtc)
                    .ToList();
                result.Sort();
                return result;
            }
        }

        /// <summary>True when one asked range of the channel covers every day of the request.</summary>
        private bool IsAsked(Guid channel, ArchiveDateTimeInterval requested)
        {
            if (!_askedRanges.TryGetValue(channel, out var ranges))
                return false;
            return ranges.Any(range => !IntervalRangeChecks.IsBeforeStart(requested.StartArchiveDateTime, range)
                                       && !IntervalRangeChecks.IsAfterEnd(requested.EndArchiveDateTime, range));
        }
    }
}
