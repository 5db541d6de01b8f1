/*
 * Extends the zone visualization event with a list of head rectangles for that zone. The list is
 * stored exactly as passed, not copied.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using Gardalor.RealTimeFrameProviding;
using PluginContracts;

namespace QueueCounter.Common.Events
{
    [Serializable]
    [DistributeEventOnArchiveServer(true)]
    [Guid("66471C06-2100-44B9-9AB1-9685C56FD85F")] [DoNotObfuscate]
    public sealed class DebugVisualizationEvent : VisualizationEvent
    {
        public IReadOnlyList<Rect> Heads { get; }

        public DebugVisualizationEvent(IReadOnlyList<Rect> heads, ZoneInfo zone) : base(zone)
        {
            Heads = heads;
        }
    }
}
