/*
 * Links object descriptions across successive calls into trajectories held between calls, and
 * reports objects seen for the first time. Track runs three steps in order. Each new description
 * is appended to the best matching existing trajectory or starts a new one. Trajectories idle
 * longer than the timeout are dropped. Descriptions whose trajectory was created in this very call
 * are returned. A description can also match a trajectory extended earlier in the same call,
 * because matching compares against each trajectory's current last node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Analysis;
using CommonTools.Algorithms.Tracking;
using PluginTools;
using InteractiveSearch.Common;
using InteractiveSearchHost.ServiceHost;

namespace InteractiveSearchHost
{
    internal class TrajectoryTracker
    {
        /// <summary>
        /// Every trajectory here holds at least one node, since each is created with one, so
        /// Nodes.Last() is always valid.
        /// </summary>
        private readonly List<Trajectory> myTrajectories;
        /// <summary>
        /// A trajectory whose last node is exactly 6 s old is kept; removal needs strictly more.
        /// </summary>
        private readonly static TimeSpan myShowTimeout = TimeSpan.FromSeconds(6);

        public TrajectoryTracker()
        {
            myTrajectories = new List<Trajectory>();
        }

        public List<IMotionObjectDescription> Track(IReadOnlyList<IMotionObjectDescription> objects, DateTime resultTime)
        {
            UpdateTrajectories(objects, resultTime);
            DeleteOldTrajectories(resultTime);
            return FindTrajectoryResultsInCurrentTime(resultTime);
        }

        /// <summary>
        /// Tracker node data wrapping a description; Index casts the description's index to McIndex
        /// and throws for any other type.
        /// </summary>
        private class MotionObjectData : TrackerObjectData
        {
            private readonly IMotionObjectDescription myDesc;

            public MotionObjectData(IMotionObjectDescription desc)
            {
                myDesc = desc;
            }
            
            public IMotionObjectDescription Description
            {
                get { return myDesc; }
            }
            
            public CrossCameraGrouping.IMotionObjectSignature Index
            {
                get { return ((McIndex)Description.Index).ObjectIndex; }
            }
        }

        /// <summary>
        /// Euclidean distance between rect centres in rect units: centres (0.3, 0.5) and (0.6, 0.9)
        /// give 0.5.
        /// </summary>
        private static double getDistance(TrajectoryNode node1, TrajectoryNode node2)
        {
            var data1 = (MotionObjectData)node1.Data;
            var data2 = (MotionObjectData)node2.Data;
            var xCenter1 = data1.Description.ObjectRect.Left + data1.Description.ObjectRect.Width / 2;
            var yCenter1 = data1.Description.ObjectRect.Top + data1.Description.ObjectRect.Height / 2;
            var xCenter2 = data2.Description.ObjectRect.Left + data2.Description.ObjectRect.Width / 2;
            var yCenter2 = data2.Description.ObjectRect.Top + data2.Description.ObjectRect.Height / 2;
            var dist = Math.Sqrt((xCenter1 - xCenter2) * (xCenter1 - xCenter2) + (yCenter1 - yCenter2) * (yCenter1 - yCenter2));
            return dist;
        }

        private void UpdateTrajectories(IReadOnlyList<IMotionObjectDescription> objects, DateTime resultTime)
        {
            foreach (var desc in objects)
            {
                var data = new MotionObjectData(desc);
                var detNode = new TrajectoryNode(desc.ObjectRect, resultTime, data, false);
                int bestTrajIndex = -1;
                // Starting at MaxValue lets the first qualifying trajectory win; strict < keeps
                // the earlier trajectory on a tie.
                double bestFitness = double.MaxValue;
                for (int i = 0; i < myTrajectories.Count; i++)
                {
                    var lastTrajNode = myTrajectories[i].Nodes.Last();
                    var lastTrajData = (MotionObjectData)lastTrajNode.Data;
                    var sameClasses = data.Index.ObjectClass == lastTrajData.Index.ObjectClass;
                    var currentDist = getDistance(lastTrajNode, detNode);
                    var lessDist = currentDist < bestFitness;
                    // A candidate must overlap the trajectory's last box by more than 0.4 as
                    // measured by OverlapCalculator.
                    var sameOverlap = OverlapCalculator.GetMinOverlapsArea(data.Description.ObjectRect, lastTrajData.Description.ObjectRect) > 0.4;
                    bool isSimilar;
                    // Only humans and vehicles get an appearance check; other classes count as
                    // similar.
                    if (data.Index.ObjectClass == PossibleClasses.Human || data.Index.ObjectClass == PossibleClasses.Vehicle)
                    {
                        float similarity = 0;
                        data.Index.Compare(lastTrajData.Index, out similarity);
                        // A match requires the Compare result to be below the index's
                        // SimilarThreshold.
                        isSimilar = (similarity < data.Index.SimilarThreshold);
                    }
                    else isSimilar = true;

                    // All four conditions must hold; otherwise the description starts a new
                    // trajectory below.
                    if (sameClasses && sameOverlap && lessDist && isSimilar)
                    {
                        bestFitness = currentDist;
                        bestTrajIndex = i;
                    }
                }
                if (bestTrajIndex >= 0)
                {
                    myTrajectories[bestTrajIndex].AddNode(detNode, false);
                }
                else
                {
                    var newTrai = new Trajectory(Guid.NewGuid());
                    newTrai.AddNode(detNode, false);
                    myTrajectories.Add(newTrai);
                }
            }
        }

        private void DeleteOldTrajectories(DateTime resultTime)
        {
            // удаляем старые траектории по таймауту
            var deleteIndexes = new List<int>();
            for (int i = 0; i < myTrajectories.Count; i++)
            {
                var currNode = myTrajectories[i].Nodes.Last();
                if (resultTime - currNode.Time > myShowTimeout)
                    deleteIndexes.Add(i);
            }
            // Indices are collected in ascending order and removed from the highest down, so each
            // removal leaves the pending indices valid; removing 1 before 3 would shift the old 3
            // to 2.
            deleteIndexes.Reverse();
            foreach (var ind in deleteIndexes)
            {
                myTrajectories.RemoveAt(ind);
            }
        }
        private List<IMotionObjectDescription> FindTrajectoryResultsInCurrentTime(DateTime resultTime)
        {
            var res = new List<IMotionObjectDescription>();
            foreach (var traj in myTrajectories)
            {
                // Trajectories with more than one node were already reported on the call that
                // created them.
                if (traj.Nodes.Count > 1)
                    continue;
                var node = traj.Nodes.First();
                var data = (MotionObjectData)node.Data;
                // Only single-node trajectories created in this call match, so a still-unextended
                // older one is not reported again.
                if (node.Time == resultTime)
                {
                    res.Add(data.Description);
                }
            }
            return res;
        }
    }
}
