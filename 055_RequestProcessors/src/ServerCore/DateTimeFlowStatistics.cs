using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System;
using System.Collections.Generic;

namespace ServerCore
{
    /// <summary>
    /// Rate of timestamped items over a sliding window (windowMs): counts the items whose timestamps
    /// fall in it; the statistics are actual while the last item is younger than the given age.
    /// </summary>
    public class DateTimeFlowStatistics
    {
        /// <summary>Items per second over the window.</summary>
        public double Avg => GetRate();
        private readonly int windowMs;
        private readonly int minItems;
        private readonly Queue<DateTime> items = new Queue<DateTime>();
        private DateTime lastAddedUtc = DateTime.MinValue;

        public DateTimeFlowStatistics(int windowMs, int minItems, int reserved)
        {
            this.windowMs = windowMs;
            this.minItems = minItems;
        }

        public void Add(DateTime timestamp)
        {
            lock (items)
            {
                items.Enqueue(timestamp);
                while (items.Count > 0 && (timestamp - items.Peek()).TotalMilliseconds > windowMs)
                    items.Dequeue();
                lastAddedUtc = DateTime.UtcNow;
            }
        }

        /// <summary>Items per second over the window.</summary>
        public double GetRate()
        {
            lock (items)
                return items.Count * 1000.0 / windowMs;
        }

        public bool IsStatisticsActual(int maxAgeMs)
        {
            lock (items)
                return items.Count >= minItems && (DateTime.UtcNow - lastAddedUtc).TotalMilliseconds <= maxAgeMs;
        }
    }
}
