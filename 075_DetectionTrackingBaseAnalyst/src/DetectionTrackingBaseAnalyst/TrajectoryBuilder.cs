/*
 * Trajectory builder based on the MOSSE builder that penalises linking a box to a trajectory of a
 * different class. CostFunction checks the trajectory's last node created from a detection; if its
 * raw label differs from the box label it returns 100, otherwise the base cost applies.
 */
using Gardalor.Services;
using AnalyseTools.Entities;
using AnalyseTools.Tracking;
using CommonTools.Algorithms.Tracking;

namespace DetectionTrackingBaseAnalyst
{
    class TrajectoryBuilder : MosseTrajectoryBuilder
    {
        public TrajectoryBuilder(bool useAdvancedTracking, IImageResizer imageResizer, float minWidth, float minHeight)
            : base(useAdvancedTracking, imageResizer, minWidth, minHeight)
        {
        }

        protected override int CostFunction(Trajectory trajectory, BoundingBox box)
        {
            var lastDetectionNode = Trajectory.GetLastNodeCreatedFromDetection(trajectory);
            // The cast assumes every detection node carries DetectionAndTrackingData; any other
            // payload throws InvalidCastException.
            if (((DetectionAndTrackingData)lastDetectionNode.Data).RawLabel != box.Label)
                return 100;
            return base.CostFunction(trajectory, box);
        }
    }
}
