/*
 * Base event carrying one zone's ZoneInfo, registered with the host at startup and extended by the
 * variant that adds head rectangles.
 */
using System;
using System.Runtime.InteropServices;
using Gardalor.RealTimeFrameProviding;
using PluginContracts;

namespace QueueCounter.Common.Events
{
    [Serializable]
    [DistributeEventOnArchiveServer(true)]
    [Guid("4C1A8F73-7A9E-4D7E-B862-C79A754D6DB2")] [DoNotObfuscate]
    public class VisualizationEvent : RawEvent
    {
        public ZoneInfo Zone { get; }

        public VisualizationEvent(ZoneInfo zone)
        {
            Zone = zone;
        }
    }
}
