/*
 * Event carrying trajectory states together with the alert zones, excluded from scenarios by its
 * attribute. The constructor keeps the given list references without copying them, and both
 * properties are get-only.
 */
using System;
using System.Collections.Generic;
using HardHatDetection.Common.TrajectoryStates;
using Gardalor.RealTimeFrameProviding;
using System.Runtime.InteropServices;
using CommonTools.Algorithms.Tracking;

namespace HardHatDetection.Common.Events
{
    // Do not change GUID
    [Guid("9CE2EF5A-1805-4BD5-91E2-BF886E68158C")]
    [Serializable]
    [EventNotUseInScenarios]
    [EventSource("AC4507D5-3F91-43B2-BD43-7832E7A984AD")]
    [DistributeEventOnArchiveServer(true)]
    public sealed class TrajectoryStateVisualizationEvent : RawEvent
    {
        public TrajectoryStateVisualizationEvent(
            IReadOnlyList<TrajectoryState> states,
            IReadOnlyList<AlertZone> alertZones)
        {
            States = states;
            AlertZones = alertZones;
        }

        public IReadOnlyList<TrajectoryState> States { get; }
        public IReadOnlyList<AlertZone> AlertZones { get; }
    }
}
