/*
 * Immutable raw event carrying the current in and out counts; both are set once in the constructor
 * and exposed only through get-only properties.
 */
using Gardalor.RealTimeFrameProviding;
using System;
using System.Runtime.InteropServices;

namespace Tracking.Common.Events
{
    /// <summary>
    /// Счетчики вошедших и вышедших обновились.
    /// </summary>
    [Guid("EB4D4043-82B1-4A01-B89E-64CB030DE450")]
    [Serializable]
    [EventNotUseInScenarios]
    [IsZkAttribute]
    public class CountersUpdatedEvent : RawEvent
    {
        public CountersUpdatedEvent(long inCount, long outCount)
        {
            InCount = inCount;
            OutCount = outCount;
        }

        public long InCount { get; }
        public long OutCount { get; }
    }
}
