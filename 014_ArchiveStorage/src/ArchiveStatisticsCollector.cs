/*
 * Turns running system counters into per-interval figures. Each CollectStatistics call subtracts
 * the values kept from the previous call and passes the five differences to a StatisticsRecord. It
 * then stores the current values as the new baseline. The first call starts from zero baselines,
 * so it reports the raw counter values.
 */
using Gardalor.NewArchive;
using FirebirdSql.Data.FirebirdClient;
using System;
using System.Collections.Concurrent;

namespace ArchiveStorage
{
    public class ArchiveStatisticsCollector : ArchiveCommon.StatisticsCollectorBase
    {
        readonly ArchiveManager _parent;
        private int _lastWriteLogCounter = 0;
        private int _lastWriteDbTaskCounter;
        private int _lastUpdateIndexTaskCounter;
        private int _lastWorkingWaitObjectsCounter = 0;
        private int _lastWriteLogQueueCounter;

        public ArchiveStatisticsCollector(ArchiveManager parent)
        {
            _parent = parent;
        }

        public ArchiveCommon.StatisticsRecord CollectStatistics()
        {
            ArchiveCommon.StatisticsRecord res = new ArchiveCommon.StatisticsRecord();
            try
            {
                var currWriteLogCounter = ArchiveCommon.SystemCounters.WriteLogCounter;
                var currWriteDbTaskCounter = ArchiveCommon.SystemCounters.WriteDbTaskCounter;
                var currUpdateIndexTaskCounter = ArchiveCommon.SystemCounters.GetUpdateIndexTaskCounter();
                // With no parent, or no statistics object, the wait-object count is 0.
                var currWorkingWaitObjectsCounter = _parent?.CreateArchiveStatistics()?.GetWaitObjectsCount() ?? 0;
                var writeLogCounterDiff = currWriteLogCounter - _lastWriteLogCounter;
                // The wait-object change is the drop in waiting objects plus the new log writes.
                // For example, 10 waiting before, 4 now and 50 writes give 10 - 4 + 50 = 56.
                var currWaitObjectsDiff = _lastWorkingWaitObjectsCounter - currWorkingWaitObjectsCounter + writeLogCounterDiff;
                // The fifth difference is taken from ArchiveManager.Revision.
                var currWriteLogQueueCounter = ArchiveManager.Revision;
                res.Initialize(currUpdateIndexTaskCounter - _lastUpdateIndexTaskCounter, writeLogCounterDiff, currWriteDbTaskCounter - _lastWriteDbTaskCounter, currWaitObjectsDiff, currWriteLogQueueCounter - _lastWriteLogQueueCounter);
                // Baselines are updated only after Initialize. If an exception is thrown earlier,
                // they keep their old values and this call returns a record on which Initialize
                // was not called. The next call's differences then cover both intervals.
                _lastWriteLogCounter = currWriteLogCounter;
                _lastWriteDbTaskCounter = currWriteDbTaskCounter;
                _lastUpdateIndexTaskCounter = currUpdateIndexTaskCounter;
                _lastWorkingWaitObjectsCounter = currWorkingWaitObjectsCounter;
                _lastWriteLogQueueCounter = currWriteLogQueueCounter;
            }
            catch (Exception ex)
            {
                ArchiveCommon.LogManager.LogException(ex, "Error when calculating the statistics of the work of the archive");
            }
            return res;
        }
    }
}
