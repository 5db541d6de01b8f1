/*
 * Turns finished object trajectories into counting events for a line defined by two points.
 * BuildRawEvents filters the tracks and calls ProcessTrack for the in/out decision. ProcessTrack
 * relies on GetResolution to find the net direction in which the path crossed the line. A nonzero
 * result is wrapped in a CountersUpdatedEvent, and UpdateDirection can be called again to switch
 * which direction counts as in.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Gardalor.Analysis.TrackerNS;
using Gardalor.RealTimeFrameProviding;
using PluginTools;
using Tracking.Common.Events;
using Tracking.Server;

namespace HeatmapTracking
{
    class TrajectoryEventBuilder
    {
        private readonly Point point1;
        private readonly Point point2;
        private Tracking.Server.Utils.RequestMode _mode;

        /// <summary>
        /// Exactly two points are required; they form the counting line that every segment is
        /// tested against.
        /// </summary>
        public TrajectoryEventBuilder(Gardalor.Analysis.TrackerNS.AlertSettings p)
        {
            if (p.Points.Count != 2)
                throw new ArgumentException("settings.Points.Count != 2");

            point1 = p.Points[0];
            point2 = p.Points[1];

            UpdateDirection(p);
        } 

        public void UpdateDirection(Gardalor.Analysis.TrackerNS.AlertSettings p)
        {
            _mode = p.IsFirstDirectionEnter_PeopleCounting ? Tracking.Server.Utils.RequestMode.length : Tracking.Server.Utils.RequestMode.width;
        }

        public IEnumerable<RawEvent> BuildRawEvents(CommonTools.Algorithms.Tracking.Trajectory track)
        {
            var eventsToProvide = new List<RawEvent>();
            // если задача объекта не закончилась:
            if (!track.IsFinished || track.Nodes.Count < 2)
                return eventsToProvide;

            var lastObjSize = track.Nodes[track.Nodes.Count - 1].ObjRect.Size;
            // A track whose last box area is 0.001 or less is not counted, but it still produces
            // the trajectory event below.
            if (lastObjSize.Height * lastObjSize.Width > 0.001)
            {
                var counter = ProcessTrack(track);
                if (counter.Item1 != 0 || counter.Item2 != 0)
                {
                    var obj = new CountersUpdatedEvent(counter.Item1, counter.Item2);
                    eventsToProvide.Add(obj);
                }
            }
            // Every finished track with at least two nodes yields this event, whether or not it
            // was counted.
            var debug = new TrackResolveEvent(track.GetThinnedOutTrajectoryByPreviousPointRegion(0.01).GetThinnedOutTrajectory());
            eventsToProvide.Add(debug);
            return eventsToProvide;
        }


        private Tuple<int, int> ProcessTrack(CommonTools.Algorithms.Tracking.Trajectory track)
        {
            //Анализ для закровившихся траекторий:
            if (!track.IsFinished)
                return new Tuple<int, int>(0, 0);

            int dummy;
            int count = GetResolution(track, out dummy);
            if (count == 0)
                return new Tuple<int, int>(0, 0);

            // In length mode a positive net crossing counts as one in and a negative one as one
            // out; width mode swaps this, so each counted track adds exactly one to one side.
            if (_mode == Utils.RequestMode.length)
            {
                if (count > 0)
                    return new Tuple<int, int>(1, 0);
                else
                    return new Tuple<int, int>(0, 1);
            }
            else
            {
                if (count < 0)
                    return new Tuple<int, int>(1, 0);
                else
                    return new Tuple<int, int>(0, 1);
            }
        }

        /// <summary>
        /// Walks consecutive node pairs and counts crossings by the sign of the crossing test,
        /// skipping a nonzero result equal to the previous segment's. Example: results +1, +1, 0,
        /// -1 count one positive and one negative crossing, so it returns 0; results +1, 0, +1
        /// count two positives and return 1.
        /// </summary>
        private int GetResolution(CommonTools.Algorithms.Tracking.Trajectory track, out int subResolution)
        {
            subResolution = 0;
            if (track.Nodes.Count < 2)
                return 0;

            int count1 = 0;
            int count2 = 0;
            int previousResolution = 0;

            for (int i = 0; i < track.Nodes.Count - 1; i++)
            {
                Point p1 = track.Nodes[i].ObjPoint;
                Point p2 = track.Nodes[i + 1].ObjPoint;

                int resolution = LineCrossingDetector.VectorMergingWithLine(p1, p2, point1, point2);
                if (resolution != 0 && resolution != previousResolution)
                {
                    if (resolution > 0)
                        ++count1;
                    else
                        ++count2;
                    // Holds the index of the node that ends the last counted crossing;
                    // ProcessTrack discards it.
                    subResolution = i + 1;
                }
                previousResolution = resolution;
            }
            if (count1 == count2)
                return 0;
            return count1 > count2 ? 1 : -1;
        }
    }
}
