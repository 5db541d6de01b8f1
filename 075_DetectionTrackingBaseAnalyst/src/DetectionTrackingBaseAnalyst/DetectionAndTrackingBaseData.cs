/*
 * Groups one set of detection and tracking results: boxes, their trajectories, per-box human and
 * vehicle attributes, skeletons, motion objects with their own trajectories, a frame rate and a
 * status code. Every value is set once in the constructor and exposed through get-only properties,
 * so the references cannot be swapped, though the dictionaries themselves stay mutable. Per-box
 * data is found by BoundingBox key, so a lookup only succeeds with a key that BoundingBox equality
 * treats as the same box.
 */
using System;
using System.Collections.Generic;
using AnalyseTools.Entities;
using Gardalor.Analysis;
using CommonTools.Algorithms.Tracking;
using Gardalor.Analysis.VideoAnalysts;
using MotionObject = Gardalor.Common.MotionObject;

namespace DetectionTrackingBaseAnalyst
{
    public class DetectionAndTrackingBaseData : IVideoAnalystBaseData
    {
        public IReadOnlyList<BoundingBox> Boxes { get; }
        public IReadOnlyList<Trajectory> Trajectories { get; }

        public Dictionary<BoundingBox, IReadOnlyList<ObjectColor>> HumanColors { get; }

        public Dictionary<BoundingBox, float[]> HumanEmbeddings { get; }

        /// <summary>
        /// Item1 holds the vehicle's color and Item2 its category.
        /// </summary>
        public Dictionary<BoundingBox, Tuple<ObjectColor, VehicleCategories>> VehicleAttribs { get; }

        public Dictionary<BoundingBox, float[]> VehicleEmbeddings { get; }

        public Dictionary<BoundingBox, Skeleton> Skeletons { get; }

        public IReadOnlyList<MotionObject> MotionObjects { get; }
        public IReadOnlyList<Trajectory> MotionObjectTrajectories { get; }

        public double Fps { get; }

        public AnalystStatusCodes BaseAnalystStatus { get; }

        /// <summary>
        /// Stores each argument by reference, with no copying and no null checks, so later changes
        /// to a passed collection show through these properties.
        /// </summary>
        public DetectionAndTrackingBaseData(IReadOnlyList<BoundingBox> boxes, IReadOnlyList<Trajectory> trajectories,
            Dictionary<BoundingBox, IReadOnlyList<ObjectColor>> humanColors, Dictionary<BoundingBox, float[]> humanEmbeddings, Dictionary<BoundingBox, Tuple<ObjectColor, VehicleCategories>> vehicleAttribs,
            Dictionary<BoundingBox, float[]> vehicleEmbeddings, Dictionary<BoundingBox, Skeleton> skeletons, 
            IReadOnlyList<MotionObject> motionObjects, IReadOnlyList<Trajectory> motionObjectTrajectories,
            double fps, AnalystStatusCodes baseAnalystStatus)
        {
            Boxes = boxes;
            Trajectories = trajectories;
            HumanColors = humanColors;
            HumanEmbeddings = humanEmbeddings;
            VehicleAttribs = vehicleAttribs;
            VehicleEmbeddings = vehicleEmbeddings;
            Skeletons = skeletons;
            MotionObjects = motionObjects;
            MotionObjectTrajectories = motionObjectTrajectories;
            Fps = fps;
            BaseAnalystStatus = baseAnalystStatus;
        }
    }
}
