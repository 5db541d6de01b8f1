/*
 * Keeps one tracked object's path as a list of timed nodes, plus status counters. After
 * construction, AddNode alone changes the node list. It either appends a node and resets the
 * frames-without-update count, or, when tracking is lost, just counts a missed frame. It then
 * refreshes the moving/stuck status from the last four nodes and caps history at 500 nodes,
 * dropping leading nodes up to the first detector-made node. The two GetThinnedOut methods return
 * new Trajectory objects that reuse this one's node instances. One picks node pairs at fixed steps
 * inside the unit frame; the other keeps nodes spaced by a minimum distance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace CommonTools.Algorithms.Tracking
{
    /// <summary>
    /// Класс траектории
    /// </summary>
    [Serializable]
    [Obfuscation(ApplyToMembers = true, Exclude = false)]
    public class Trajectory
    {
        /// <summary>
        /// Starts an empty trajectory with a new Guid, zero counters, inside the frame and with an
        /// Undefined stuck status.
        /// </summary>
        public Trajectory()
        {
            Id = Guid.NewGuid();
            FramesWithoutUpdate = 0;
            HasTriggeredAlarmBefore = 0;
            _nodes = new List<TrajectoryNode>();
            IsOutOfFrame = false;
            StuckStatus = StuckStatus.Undefined;
        }
        /// <summary>
        /// Same as the default constructor but with a caller-given id; IsOutOfFrame keeps the bool
        /// default of false.
        /// </summary>
        public Trajectory(Guid id)
        {
            Id = id;
            FramesWithoutUpdate = 0;
            HasTriggeredAlarmBefore = 0;
            _nodes = new List<TrajectoryNode>();

            StuckStatus = StuckStatus.Undefined;
        }
        
        /// <summary>
        /// Copies the flags, counters and LastUpdateByDetectorTime, and rebuilds each node as a new
        /// TrajectoryNode, so the two lists are independent while nodes still share the same Data
        /// object. PrevDrawTime is not copied and starts at its default.
        /// </summary>
        public Trajectory(Trajectory tr)
        {
          Id = tr.Id;
          IsOutOfFrame = tr.IsOutOfFrame;
          FramesWithoutUpdate = tr.FramesWithoutUpdate;
          HasTriggeredAlarmBefore = tr.HasTriggeredAlarmBefore;
          _nodes = new List<TrajectoryNode>();
          foreach (var node in tr.Nodes)
          {
            _nodes.Add(new TrajectoryNode(node.ObjRect, node.Time, node.Data, node.CreatedByMosse));
          }

          StuckStatus = tr.StuckStatus;
          IsFinished = tr.IsFinished;
          LastUpdateByDetectorTime = tr.LastUpdateByDetectorTime;
        }

        /// <summary>
        /// Json.NET builds the object here from the serialized id, counter and nodes. The node list
        /// is adopted as given, and StuckStatus starts as Moving rather than Undefined.
        /// </summary>
        [Newtonsoft.Json.JsonConstructor]
        private Trajectory(Guid id, int framesWithoutUpdate, List<TrajectoryNode> nodes)
        {
            Id = id;
            FramesWithoutUpdate = framesWithoutUpdate;
            _nodes = nodes;
            StuckStatus = StuckStatus.Moving;
        }

        /// <summary>
        /// Узлы траектории
        /// </summary>
        public IReadOnlyList<TrajectoryNode> Nodes => _nodes;

        /// <summary>
        /// Id траектории
        /// </summary>
        public Guid Id { get; private set; }

        /// <summary>
        /// Количество кадров без обновления прямоугольника объекта
        /// </summary>
        public int FramesWithoutUpdate { get; private set; }
        
        /// <summary>
        /// Объект перестал обновляться от детектора
        /// </summary>
        public bool IsFinished { get; set; }

        /// <summary>
        /// Объект ушел за границы кадра
        /// </summary>
        public bool IsOutOfFrame { get; set; }
        
        /// <summary>
        /// Стоит или движется
        /// </summary>
        public StuckStatus StuckStatus { get; private set; }

        /// <summary>
        /// Time of the newest node appended by AddNode with CreatedByMosse false; it stays at the
        /// DateTime default until such a node arrives.
        /// </summary>
        public DateTime LastUpdateByDetectorTime { get; private set; }

        /// <summary>
        /// Последний раз траектория была отрисована
        /// </summary>
        [NonSerialized]
        private DateTime _prevDrawTime;
        /// <summary>
        /// Its backing field is marked NonSerialized, so field-based serialization of this
        /// [Serializable] class leaves it out, and it comes back as the DateTime default.
        /// </summary>
        public DateTime PrevDrawTime
        {
            get { return _prevDrawTime; }
            set { _prevDrawTime = value; }
        }

        /// <summary>
        /// Zero means inactive. Once a caller sets it above zero, every AddNode call, whether
        /// tracking was lost or not, raises it by one.
        /// </summary>
        public int HasTriggeredAlarmBefore { get; set; }

        /// <summary>
        /// Добавление точки в траекторию
        /// </summary>
        public void AddNode(TrajectoryNode node, bool trackingLost)
        {
            // On a lost frame the node argument is ignored: only the miss counter grows, and the
            // list and LastUpdateByDetectorTime stay unchanged.
            if (trackingLost)
                ++FramesWithoutUpdate;
            else
            {
                _nodes.Add(node);
                FramesWithoutUpdate = 0;
                // Only detector nodes, with CreatedByMosse false, move LastUpdateByDetectorTime
                // forward.
                if (!node.CreatedByMosse)
                    LastUpdateByDetectorTime = node.Time;
            }

            if (HasTriggeredAlarmBefore > 0)
            {
                ++HasTriggeredAlarmBefore;
            }

            // Four nodes give IsMoving(3) its three consecutive steps; with fewer, the status
            // keeps its earlier value, such as Undefined for a new trajectory. It is also
            // re-evaluated after lost frames, on the unchanged list.
            if (_nodes.Count >= 4)
            {
                bool IsMovingNow = IsMoving(3);
                StuckStatus = IsMovingNow ? StuckStatus.Moving : StuckStatus.Stuck;
            }

            // History cap: at 501 nodes the oldest is dropped, leaving 500. Leading nodes before
            // the first detector node are then removed too, so the list starts at a detector node
            // when one exists, and this can leave fewer than 500.
            if (_nodes.Count > 500)
            {
                _nodes.RemoveRange(0, _nodes.Count - 500);
                
                var firstNodeFromDetection = _nodes.FirstOrDefault(n => !n.CreatedByMosse);
                // If no detector node exists, FirstOrDefault yields null, which is not in the
                // list. IndexOf then gives -1, so nothing more is removed.
                int index = _nodes.IndexOf(firstNodeFromDetection);
                if (index > 0)
                    _nodes.RemoveRange(0, index);
            }
        }

        /// <summary>
        /// Получение прорежанной траектории, только те отрезки, которые целиком входят в область кадра
        /// Учитываются только последние 500 узлов
        /// </summary>
        public Trajectory GetThinnedOutTrajectory()
        {
            // The unit rectangle stands for the frame. Node centres are tested against it, and
            // Rect.Contains counts points on the border as inside.
            var rectFrame = new Rect(0.0, 0.0, 1.0, 1.0);
            // Copies the counters and flags but not LastUpdateByDetectorTime; nodes added below
            // are the same objects as this trajectory's.
            var trajectory = new Trajectory()
            {
                Id = Id,
                FramesWithoutUpdate = FramesWithoutUpdate,
                HasTriggeredAlarmBefore = HasTriggeredAlarmBefore,
                IsFinished = IsFinished,
                IsOutOfFrame = IsOutOfFrame
            };
            var i0 = 0;
            // Only the last 500 nodes are scanned, and i0 is the index of the first of them.
            if (Nodes.Count > 500)
            {
                i0 = Nodes.Count - 500;
            }
            // Pairs node i with node i+3 for each i divisible by 3, while i+3 is still a valid
            // index, and adds a pair only when both centres are inside the frame. With 10 nodes
            // the pairs are (0,3), (3,6) and (6,9), so nodes 3 and 6 appear twice if neighbouring
            // pairs both pass. The test uses the absolute index: with i0 = 2, the first pair
            // starts at 3.
            for (int i = i0; i + 3 <= Nodes.Count - 1; ++i)
            {
                if (i % 3 != 0) continue;
                
                var containsCurrent = rectFrame.Contains(Nodes[i].ObjPoint);
                var containsNext = rectFrame.Contains(Nodes[i + 3].ObjPoint); // нацело делится на 3

                if (containsCurrent && containsNext)
                {
                    trajectory._nodes.Add(Nodes[i]);
                    trajectory._nodes.Add(Nodes[i + 3]);
                }
            }
            trajectory.StuckStatus = StuckStatus;
            return trajectory;
        }

        /// <summary>
        /// Проверка двигается ли объект в какую либо сторону (x-up; x-down; y-up; y-down) N (movesInSameDirection) раза подряд
        /// </summary>
        private bool IsMoving(int movesInSameDirection)
        {
            // Needs movesInSameDirection + 1 nodes to form that many steps; with fewer, the object
            // is reported as not moving.
            if (Nodes.Count >= movesInSameDirection + 1)
            {
                // Values increases toward the right side of the screen
                // Values increases toward the bottom side of the screen
                int moveXLeft = 0, moveXRight = 0, moveYUp = 0, moveYDown = 0;
                // Counts, per axis and sign, the last movesInSameDirection steps between
                // neighbouring node centres; equal coordinates count for neither side. With 3
                // steps, X values 0.1, 0.2, 0.3, 0.4 give moveXRight = 3, so the object is moving.
                // X values 0.1, 0.2, 0.2, 0.3 give only 2, so unless Y moves 3 times the same way,
                // it is stuck.
                for (int i = Nodes.Count - movesInSameDirection - 1;
                    i < Nodes.Count - 1;
                    i++)
                {
                    if (Nodes[i].ObjPoint.X < Nodes[i + 1].ObjPoint.X)
                        ++moveXRight;
                    if (Nodes[i].ObjPoint.X > Nodes[i + 1].ObjPoint.X)
                        ++moveXLeft;
                    if (Nodes[i].ObjPoint.Y < Nodes[i + 1].ObjPoint.Y)
                        ++moveYDown;
                    if (Nodes[i].ObjPoint.Y > Nodes[i + 1].ObjPoint.Y)
                        ++moveYUp;
                }
                return moveXLeft >= movesInSameDirection ||
                       moveXRight >= movesInSameDirection ||
                       moveYUp >= movesInSameDirection ||
                       moveYDown >= movesInSameDirection;
            }
            return false;
        }

        /// <summary>
        /// Keeps the first node, then each middle node at least dlim away from the last kept node,
        /// then always the last node. For centres at x = 0, 0.005, 0.02, 0.021 with dlim 0.01, it
        /// keeps 0, 0.02 and 0.021. Nodes[0] is read without a check, so an empty trajectory
        /// throws, and IsOutOfFrame is not copied here.
        /// </summary>
        public Trajectory GetThinnedOutTrajectoryByPreviousPointRegion(double dlim = 0.01)
        {
            var trajectory = new Trajectory()
            {
                Id = Id,
                FramesWithoutUpdate = FramesWithoutUpdate,
                HasTriggeredAlarmBefore = HasTriggeredAlarmBefore,
                IsFinished = IsFinished
            };
            trajectory._nodes.Add(Nodes[0]);
            for (int i = 1; i < Nodes.Count - 1; ++i)
            {
                var dist = GetDistance(trajectory.Nodes[trajectory.Nodes.Count - 1], Nodes[i]);
                if (dist < dlim) continue;
                trajectory._nodes.Add(Nodes[i]);
            }
            if (Nodes.Count > 1)
            {
                trajectory._nodes.Add(Nodes[Nodes.Count - 1]);
            }

            trajectory.StuckStatus = StuckStatus;
            
            return trajectory;
        }
        
        /// <summary>
        /// Euclidean distance between the two node centres.
        /// </summary>
        private static double GetDistance(TrajectoryNode obj1, TrajectoryNode obj2)
        {
            double x0 = obj1.ObjPoint.X;
            double y0 = obj1.ObjPoint.Y;
            double x1 = obj2.ObjPoint.X;
            double y1 = obj2.ObjPoint.Y;

            return Math.Sqrt((x0 - x1) * (x0 - x1) + (y0 - y1) * (y0 - y1));
        }

        /// <summary>
        /// Scans from the newest node backwards and returns the first one with CreatedByMosse
        /// false. It throws IndexOutOfRangeException when there is none, including for an empty
        /// trajectory.
        /// </summary>
        public static TrajectoryNode GetLastNodeCreatedFromDetection(Trajectory trajectory)
        {
            for (int i = trajectory.Nodes.Count - 1; i >= 0; --i)
            {
                var node = trajectory.Nodes[i];
                if (!node.CreatedByMosse)
                    return node;
            }

            throw new IndexOutOfRangeException("Failed to find node created from detection in trajectory");
        }

        /// <summary>
        /// The reference never changes. Its contents change through AddNode, or are filled by the
        /// thinning methods on their new trajectories.
        /// </summary>
        private readonly List<TrajectoryNode> _nodes;
    }
}
