/*
 * Immutable raw event carrying the in and out counts, the cluster size and the timestamp of the
 * frame they came from. Its get-only properties are set once in the constructor, together with the
 * base EventTime, which comes from a separate argument.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using Gardalor.RealTimeFrameProviding;
using PluginContracts;

namespace PeopleCounting.Common
{
    [PIvZFiJVCxbvBblq5HLd]
    [DistributeEventOnArchiveServer(false, true)]
    [Guid("E9626FFD-CEAA-472A-B5F0-15CFEE2F9B4A")]
    [Serializable]
    public class PeopleCountedNotifyEvent : RawEvent
    {
        public DateTime FrameTimeStamp { get; }
        public Size ClusterSize { get; }
        public long InCount { get; }
        public long OutCount { get; }
        public PeopleCountedNotifyEvent(long inCount, long outCount, Size clusterSize, DateTime frameTimeStamp, DateTime eventTime)
        {
            InCount = inCount;
            OutCount = outCount;
            ClusterSize = clusterSize;
            FrameTimeStamp = frameTimeStamp;
            EventTime = eventTime;
        }

    }
}
