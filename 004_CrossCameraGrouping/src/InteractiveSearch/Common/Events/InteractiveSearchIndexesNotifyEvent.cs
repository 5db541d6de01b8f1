/*
 * A RawEvent that carries a list of motion-object descriptions and a list of trajectories. The
 * constructor sets both once, and they are exposed read-only.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Gardalor.Analysis;
using Gardalor.RealTimeFrameProviding;

using CommonTools.Algorithms.Tracking;

namespace InteractiveSearch.Common.Events
{
    /// <summary>
    /// The fixed Guid gives this event type a stable identity. Its DistributeEventOnArchiveServer
    /// flags are the reverse of those on the status events.
    /// </summary>
    [Guid("EFBBE415-95E9-40BA-96A5-DE06F0D612CA")]
    [Serializable]
    [DistributeEventOnArchiveServer(false, true)]
    [ArchiveAccess.Configurable]
    public class InteractiveSearchIndexesNotifyEvent : RawEvent
    {
        public InteractiveSearchIndexesNotifyEvent(IReadOnlyList<IMotionObjectDescription> indexedObjects, IReadOnlyList<Trajectory> trajectories)
        {
            IndexedObjects = indexedObjects;
            Trajectories = trajectories;
        }

        public IReadOnlyList<IMotionObjectDescription> IndexedObjects { get; }
        public IReadOnlyList<Trajectory> Trajectories { get; }
    }
}
