/*
 * Raw event that carries one Trajectory to consumers; the trajectory is set only in the
 * constructor and exposed read-only. It uses the same EventSource identifier as
 * TrackAlertZoneElementEvent.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using Gardalor.RealTimeFrameProviding;
using CommonTools.Algorithms.Tracking;
using Tracking.Common.Events;

namespace Tracking.Common.Events
{
    /// <summary>
    /// Событие передачи траектории
    /// </summary>
    [Guid("6A19F768-0E97-4A84-B476-CAFBD1DBFC65")]
    [Serializable]
    [DistributeEventOnArchiveServer(true, false)]
    [EventSource("86C4DA90-11F3-4EF6-9420-8EAEB1D565A0")]
    [IsZkAttribute]
    public class TrackResolveEvent : RawEvent
    {
        public TrackResolveEvent(Trajectory trajectory)
        {
            Trajectory = trajectory;
        }

        public Trajectory Trajectory { get; }
    }
}
