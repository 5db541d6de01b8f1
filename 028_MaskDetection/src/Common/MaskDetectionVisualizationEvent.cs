/*
 * Event that carries the current trajectory states for visualization; it shares its EventSource id
 * with MaskDetectionAlertEvent and is marked as not for use in scenarios.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Gardalor.RealTimeFrameProviding;
using PluginContracts;

namespace MaskDetection.Common
{
    [ModuleMarker]
    [EventNotUseInScenarios]
    [DistributeEventOnArchiveServer(distributeAsEvent: true, sendToInitiator: false)]
    [Guid("9CF749CE-766C-499F-A137-9668AF63676B")]
    [Serializable]
    [EventSource("2C3CA5DE-0BDA-41E5-AF97-8E226BA4E444")]
    public sealed class MaskDetectionVisualizationEvent : RawEvent
    {
        public IReadOnlyList<TrajectoryState> Results { get; }

        /// <summary>
        /// Stores the given list as it is, without copying or a null check.
        /// </summary>
        public MaskDetectionVisualizationEvent(IReadOnlyList<TrajectoryState> results)
        {
            Results = results;
        }
    }
}
