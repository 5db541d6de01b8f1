/*
 * Debug event that carries a list of per-trajectory debug records, each with its points and
 * per-node statuses.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using Gardalor.RealTimeFrameProviding;
using PluginContracts;

namespace MaskDetection.Common
{
    [ModuleMarker]
    [DistributeEventOnArchiveServer(distributeAsEvent: true, sendToInitiator: false)]
    [Guid("39BA0563-6BD4-4C19-93E8-036D0BA43B2E")]
    [Serializable]
    public class MaskDetectionDebugTrajEvent : RawEvent
    {
        private readonly List<TrajectoryDebugData> _debugDatas;

        public MaskDetectionDebugTrajEvent(List<TrajectoryDebugData> debugDatas)
        {
            // Keeps the caller's list instance rather than a copy, so later changes to that list
            // are visible through DebugDatas.
            _debugDatas = debugDatas;
        }

        public List<TrajectoryDebugData> DebugDatas
        {
            get { return _debugDatas; }
        }
    }
}
