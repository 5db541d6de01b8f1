/*
 * Two serializable debug records. TrajectoryDebugData holds one trajectory's points, a list of
 * per-node statuses and an id. TrajectoryNodeDebugStatus holds one node's result type, an info
 * text, and flags for lost tracking and for coming from a reference. Both lists are kept by
 * reference and exposed as they are, so callers share them with the record.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using PluginContracts;
using Guid = System.Guid;

namespace MaskDetection.Common
{
    [ModuleMarker]
    [Serializable]
    public class TrajectoryDebugData
    {
        private readonly List<Point> _trajectory;
        private readonly List<TrajectoryNodeDebugStatus> _trajectoryStatus;
        /// <summary>
        /// Guid here is System.Guid because of the using alias, so the id is a plain 128-bit value.
        /// </summary>
        private readonly Guid _id;

        /// <summary>
        /// Points and statuses are paired only by position; the constructor does not check that the
        /// two lists have the same length or are non-null.
        /// </summary>
        public TrajectoryDebugData(List<Point> trajectory, List<TrajectoryNodeDebugStatus> trajectoryStatus, Guid id)
        {
            _trajectory = trajectory;
            _trajectoryStatus = trajectoryStatus;
            _id = id;
        }

        public List<Point> Trajectory
        {
            get { return _trajectory; }
        }

        public List<TrajectoryNodeDebugStatus> TrajectoryStatus
        {
            get { return _trajectoryStatus; }
        }

        public Guid Id
        {
            get { return _id; }
        }
    }

    [ModuleMarker]
    [Serializable]
    public class TrajectoryNodeDebugStatus
    {
        private DetectionResultType _resultType;
        private readonly string _info;
        private readonly bool _trackingLost;
        private readonly bool _fromReference;

        /// <summary>
        /// Stores every argument as it is given; info may be null, and ResultType may be Undefined.
        /// </summary>
        public TrajectoryNodeDebugStatus(DetectionResultType resultType, string info, bool trackingLost, bool fromReference)
        {
            _resultType = resultType;
            _info = info;
            _trackingLost = trackingLost;
            _fromReference = fromReference;
        }

        public DetectionResultType ResultType
        {
            get { return _resultType; }
        }

        public string Info
        {
            get { return _info; }
        }

        public bool TrackingLost
        {
            get { return _trackingLost; }
        }

        public bool FromReference
        {
            get { return _fromReference; }
        }
    }
}
