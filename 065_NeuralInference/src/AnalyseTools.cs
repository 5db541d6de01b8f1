/*
 * Tracks several objects across video frames. For each frame, TrackManager resizes the image,
 * advances every ObjectTracker, and matches the new detections to trackers in one of two ways: a
 * Hungarian assignment on IoU cost, or the nearest-center rule. Detections left unmatched start
 * new trackers, and stale, off-screen or duplicate tracks are retired into the finished list.
 * Rectangles are held as fractions of frame width and height, and ObjectTracker converts them to
 * pixel shorts for the native MOSSE tracker. ModelDetector runs a pooled detector on one frame at
 * a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Gardalor.Services;
using Analysis.Bricks;
using CommonTools.Algorithms.Tracking;
using ImageTypes;
using ImageFrame = Gardalor.Common.FrameData;
using IImageProcessor = Gardalor.Common.IImageScaler;
using ImageHelpers;
using Analysis.Bricks.Interop;
using Size = System.Drawing.Size;

namespace NeuralInference {
    /// <summary>
    /// Pairs a detection's position in the detection list with its center distance to a tracker's
    /// last box, so the proximity matcher can sort candidates and then index back into that list.
    /// </summary>
    public sealed class MatchCandidate {
        private readonly int index;
        private readonly double distance;

        public MatchCandidate(int index, double distance) {
            this.index = index;
            this.distance = distance;
        }

        public int Index() => index;
        public double Distance() => distance;
    }

    public class TrackManager : IDisposable {
        private readonly List<ObjectTracker> trackers;
        private readonly List<Trajectory> finishedTrajectories;
        private readonly IImageProcessor imageProcessor;
        /// <summary>
        /// Chooses between expanded detections with assignment matching, and raw detections with
        /// proximity matching.
        /// </summary>
        private readonly bool useGlobalMatching;
        /// <summary>
        /// These two scales are read only by GetProcessingSize, which uses them to pick the resize
        /// target.
        /// </summary>
        private readonly float horizontalScale;
        private readonly float verticalScale;

        public TrackManager(bool useGlobalMatching, IImageProcessor imageProcessor, float horizontalScale, float verticalScale) {
            trackers = new List<ObjectTracker>();
            finishedTrajectories = new List<Trajectory>();
            this.imageProcessor = imageProcessor;
            this.useGlobalMatching = useGlobalMatching;
            this.horizontalScale = horizontalScale;
            this.verticalScale = verticalScale;
        }

        public void Dispose() {
            trackers.ForEach(tracker => tracker.Dispose());
        }

        /// <summary>
        /// The order matters: trackers are advanced on the resized frame first, then matched
        /// against detections, then new trackers are created from what is left, and finally stale
        /// tracks are retired using the original frame's timestamp. objectData is indexed in step
        /// with detections.
        /// </summary>
        public void ProcessFrame(ImageFrame frame, IReadOnlyList<Detection> detections,
            IReadOnlyList<TrackerObjectData> objectData = null) {
            var size = GetProcessingSize(frame);
            var scaled = imageProcessor.Resize(frame, size, ScaleQuality.HighQuality);
            // In global mode the boxes used for matching and for creating trackers are the
            // inflated ones from ExpandDetections.
            var current = useGlobalMatching ? ExpandDetections(detections) : detections;
            trackers.ForEach(tracker => { tracker.Track(scaled); });
            // With global mode on but no detections, the proximity branch runs on an empty list
            // and updates nothing.
            if (useGlobalMatching && current.Count > 0) {
                MatchByAssignment(scaled, current, objectData, out var unmatched, out var unmatchedData);
                current = unmatched;
                objectData = unmatchedData;
            } else {
                // In proximity mode current is not reduced, so CreateNewTrackers sees every
                // detection and relies on its own IoU test to skip ones already covered.
                MatchByProximity(scaled, current, objectData);
            }

            var created = CreateNewTrackers(scaled, current, objectData);
            trackers.AddRange(created);
            FinishStaleTracks(frame.GetTimestamp());
        }

        /// <summary>
        /// Returns the live list, which FinishStaleTracks clears on every frame, so it holds only
        /// the tracks retired in the latest ProcessFrame call.
        /// </summary>
        public IEnumerable<Trajectory> GetFinishedTrajectories() => finishedTrajectories;

        public IEnumerable<Trajectory> GetActiveTrajectories() => trackers.Select(tracker => tracker.Trajectory());

        /// <summary>
        /// Cost is 100 minus the IoU percentage, truncated to an int. For example, IoU 0.724 gives
        /// 72, which gives cost 28. Overrides must keep the 0..100 scale, because MatchByAssignment
        /// turns the cost back into a similarity with 100 - cost.
        /// </summary>
        protected virtual int ComputeMatchCost(Trajectory trajectory, Detection detection) {
            var similarity = ImageHelpers.Geometry.IntersectionOverUnion(trajectory.Nodes.Last().ObjRect, (Rect)detection);
            var cost = 100 - (int)(similarity * 100);
            return cost;
        }

        /// <summary>
        /// Picks the side that is smaller after scaling and shrinks the frame so that side becomes
        /// 35/scale pixels, keeping the aspect ratio. Example: 1920x1080 at scale 0.1 gives
        /// 192x108, so height is used, minHeight is 350, and ScaleToHeight returns 622x350. A frame
        /// already at or under that size keeps its own size, so frames are never enlarged.
        /// </summary>
        private Size GetProcessingSize(ImageFrame frame) {
            var scaledWidth = frame.GetWidth() * horizontalScale;
            var scaledHeight = frame.GetHeight() * verticalScale;
            if (scaledHeight < scaledWidth) {
                var minHeight = (int)(35f / verticalScale);
                if (frame.GetHeight() > minHeight) {
                    return ScaleToHeight(frame, minHeight);
                }
            } else {
                var minWidth = (int)(35f / horizontalScale);
                if (frame.GetWidth() > minWidth) {
                    return ScaleToWidth(frame, minWidth);
                }
            }

            return new Size(frame.GetWidth(), frame.GetHeight());
        }

        private Size ScaleToHeight(ImageFrame frame, int height) {
            // Width follows the height ratio and is truncated toward zero.
            var width = height / ((double)frame.GetHeight()) * frame.GetWidth();
            return new Size((int)width, height);
        }

        private Size ScaleToWidth(ImageFrame frame, int width) {
            var height = width / ((double)frame.GetWidth()) * frame.GetHeight();
            return new Size(width, (int)height);
        }

        /// <summary>
        /// Each tracker takes the detection with the closest center among those that overlap it. A
        /// detection is not removed once taken, so several trackers can update from the same one.
        /// </summary>
        private void MatchByProximity(ImageFrame frame, IReadOnlyList<Detection> detections,
            IReadOnlyList<TrackerObjectData> objectData = null) {
            foreach (var tracker in trackers) {
                // Trackers that have gone 10 or more frames without an update are not offered
                // detections here.
                if (tracker.Trajectory().FramesWithoutUpdate >= 10) {
                    continue;
                }

                var candidates = FindNearbyDetections(tracker, detections);
                if (candidates.Count == 0) {
                    continue;
                }

                var best = candidates.OrderBy(candidate => candidate.Distance()).ToList().First().Index();
                // Object data is taken from the same index as the chosen detection, or null when
                // the list is missing or shorter.
                tracker.UpdateWithDetection(frame, (Rect)detections[best], objectData != null && best < objectData.Count ? objectData[best] : null);
            }
        }

        private void MatchByAssignment(ImageFrame frame, IReadOnlyList<Detection> detections,
            IReadOnlyList<TrackerObjectData> objectData, out List<Detection> unmatched,
            out List<TrackerObjectData> unmatchedData) {
            if (detections.Count <= 0 || trackers.Count <= 0) {
                unmatched = new List<Detection>(detections);
            }

            // Indexed as [detection, tracker], as the loop below reads it; assignment[i] is the
            // tracker paired with detection i.
            int[,] costs = CostMatrixBuilder.Build(ComputeMatchCost, trackers, detections);
            var minSimilarity = 35;
            var solver = new HungarianSolver(costs);
            int[] assignment = solver.Solve();
            unmatched = new List<Detection>(detections);
            unmatchedData = objectData != null ? new List<TrackerObjectData>(objectData) : null;
            for (int i = 0; i < detections.Count; i++) {
                int detectionIndex = i, trackerIndex = assignment[i];
                // The similarity is 100 - cost. Cost 60 gives 40, which is accepted; cost 70 gives
                // 30, which is rejected, and that detection stays in unmatched to seed a new
                // tracker.
                if (100 - costs[detectionIndex, trackerIndex] >= minSimilarity) {
                    var data = objectData != null && objectData.Count <= detectionIndex ? null : (objectData != null ? objectData[detectionIndex] : null);
                    {
                        trackers[trackerIndex].UpdateWithDetection(frame, (Rect)detections[detectionIndex], data);
                        // Removal is by reference from the copied lists, so only matched entries
                        // drop out and the unmatched ones keep their relative order.
                        unmatched.Remove(detections[detectionIndex]);
                        if (data != null) {
                            unmatchedData.Remove(data);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rect.Inflate adds to each side, so each box grows by Width/8 horizontally and Width/12
        /// vertically; both amounts come from the width. Example: width 0.2 and height 0.3 become
        /// 0.25 and about 0.333. Label and score are copied unchanged.
        /// </summary>
        private static IReadOnlyList<Detection> ExpandDetections(
            IReadOnlyList<Detection> detections) {
            var result = new List<Detection>();
            foreach (var detection in detections) {
                var rect = (Rect)detection;
                rect.Inflate(rect.Width / 4 / 2, rect.Width / 6 / 2);
                ImageHelpers.Geometry.ClipToPicture(ref rect);
                var expanded = new Detection(
                    (float)rect.X,
                    (float)rect.Y,
                    (float)rect.Width,
                    (float)rect.Height,
                    detection.GetLabel(),
                    detection.GetScore());
                result.Add(expanded);
            }

            return result;
        }

        /// <summary>
        /// A detection qualifies only if it overlaps the tracker's last box and their centers are
        /// less than 0.15 apart in normalized units. Example: centers (0.5,0.5) and (0.6,0.55) are
        /// about 0.112 apart and pass.
        /// </summary>
        private static List<MatchCandidate> FindNearbyDetections(ObjectTracker tracker,
            IReadOnlyList<Detection> detections) {
            var last = tracker.Trajectory().Nodes.Last().ObjRect;
            var result = new List<MatchCandidate>();
            for (int i = 0; i < detections.Count; i++) {
                var rect = (Rect)detections[i];
                var intersection = Rect.Intersect(last, rect);
                double distance = CenterDistance(last, rect);
                var isClose = distance < 0.15;
                if (intersection.IsEmpty || !isClose) {
                    continue;
                }

                var candidate = new MatchCandidate(i, distance);
                result.Add(candidate);
            }

            return result;
        }

        /// <summary>
        /// Collects the indices of trackers to retire, marks their trajectories finished, moves
        /// them to finishedTrajectories, and disposes and removes the trackers.
        /// </summary>
        private void FinishStaleTracks(DateTime now) {
            var finished = new List<int>();
            for (int i = 0; i < trackers.Count; i++) {
                var trajectory = trackers[i].Trajectory();
                // More than 10 frames without an update retires a track. At exactly 10 the track
                // is already skipped by MatchByProximity but stays alive.
                var isLost = trajectory.FramesWithoutUpdate > 10;
                var isOutside = IsOutOfFrame(trajectory, 0.7);
                var isGone = isLost || isOutside;
                var timeout = TimeSpan.FromSeconds(4);
                // Measured from the last detector-confirmed update, so a track the correlation
                // tracker keeps following still expires 4 seconds after its last detection match.
                var isExpired = now - trajectory.LastUpdateByDetectorTime > timeout;
                if (isGone || isExpired) {
                    finished.Add(i);
                }
            }

            // Removes duplicates among the survivors: when more than 60% of the smaller box is
            // covered, the smaller-area track is retired. With equal areas the one at index second
            // is dropped. Once an index is added it is skipped on later passes, so no index is
            // added twice.
            for (int first = 0; first < trackers.Count; first++) {
                for (int second = 0; second < trackers.Count; second++) {
                    if (first == second || finished.Contains(first) || finished.Contains(second)) {
                        continue;
                    }

                    var firstRect = trackers[first].Trajectory().Nodes.Last().ObjRect;
                    var secondRect = trackers[second].Trajectory().Nodes.Last().ObjRect;
                    var firstArea = ImageHelpers.Geometry.Area(firstRect);
                    var secondArea = ImageHelpers.Geometry.Area(secondRect);
                    var overlap = ImageHelpers.Geometry.SmallerBoxCoverage(firstRect, secondRect);
                    if (!(overlap > 0.6)) {
                        continue;
                    }

                    var duplicate = firstArea >= secondArea ? second : first;
                    finished.Add(duplicate);
                    break;
                }
            }

            finishedTrajectories.Clear();
            // Removing in descending index order keeps the indices still to be removed valid.
            // Removing 1 before 3 would shift 3 to position 2.
            finished.Sort();
            finished.Reverse();
            foreach (int index in finished) {
                var trajectory = trackers[index].Trajectory();
                trajectory.IsFinished = true;
                finishedTrajectories.Add(trajectory);
                trackers[index].Dispose();
                trackers.RemoveAt(index);
            }
        }

        /// <summary>
        /// A box is off screen once it passes an edge by more than margin times its own size. For
        /// example, with height 0.2 and margin 0.7, its bottom must exceed 1.14.
        /// </summary>
        private static bool IsOutOfFrame(Trajectory trajectory, double margin) {
            var node = trajectory.Nodes[trajectory.Nodes.Count - 1];
            var belowBottom = node.ObjRect.BottomRight.Y > 1 + margin * node.ObjRect.Height;
            var aboveTop = node.ObjRect.TopLeft.Y < 0 - margin * node.ObjRect.Height;
            var pastRight = node.ObjRect.BottomRight.X > 1 + margin * node.ObjRect.Width;
            var pastLeft = node.ObjRect.TopLeft.X < 0 - margin * node.ObjRect.Width;
            return aboveTop || pastLeft || belowBottom || pastRight;
        }

        private IEnumerable<ObjectTracker> CreateNewTrackers(ImageFrame frame,
            IReadOnlyList<Detection> detections, IReadOnlyList<TrackerObjectData> objectData) {
            var result = new List<ObjectTracker>();
            // Each detection is compared only with trackers that existed before this call, not
            // with trackers created earlier in the same loop, so two close detections can both
            // start trackers.
            for (int i = 0; i < detections.Count; i++) {
                var rect = (Rect)detections[i];
                var data = objectData != null && objectData.Count <= i ? null : (objectData != null ? objectData[i] : null);
                var isNew = true;
                foreach (var tracker in trackers) {
                    // An IoU distance under 0.2 to any existing tracker's last box means the
                    // detection is already covered.
                    if (ImageHelpers.Geometry.IouDistance(tracker.Trajectory().Nodes.Last().ObjRect, rect) < 0.2) {
                        isNew = false;
                        break;
                    }
                }

                if (!isNew) {
                    continue;
                }

                var created = new ObjectTracker(frame, rect, data);
                result.Add(created);
            }

            return result;
        }

        /// <summary>
        /// Euclidean distance between box centers in normalized coordinates, so x and y are
        /// measured on different pixel scales unless the frame is square.
        /// </summary>
        private static double CenterDistance(Rect first, Rect second) {
            var firstX = first.X + first.Width / 2;
            var firstY = first.Y + first.Height / 2;
            var secondX = second.X + second.Width / 2;
            var secondY = second.Y + second.Height / 2;
            return Math.Sqrt((firstX - secondX) * (firstX - secondX) + (firstY - secondY) * (firstY - secondY));
        }
    }

    /// <summary>
    /// Owns one native MOSSE tracker and the Trajectory it builds. The native tracker is replaced
    /// whenever a detection re-initializes it.
    /// </summary>
    sealed class ObjectTracker : IDisposable {
        private bool disposed;
        private MosseTracker nativeTracker;
        private readonly Trajectory trajectory;

        public ObjectTracker(ImageFrame frame, Rect rect,
            TrackerObjectData objectData) {
            trajectory = new Trajectory();
            nativeTracker = new MosseTracker();
            var options = new MosseTrackerOptions {Preset = TrackingPreset.Face};
            nativeTracker.Initialize(options);
            var region = ToFixedRect(rect, frame);
            var result = RunTracker(nativeTracker, frame, region);
            // The first node stores the box returned by the tracker, which may differ from the
            // detection rect.
            Rect tracked = ToRect(result.Bbox, frame);
            var node = new TrajectoryNode(tracked, frame.GetTimestamp(), objectData, false);
            Trajectory().AddNode(node, false);
        }

        public Trajectory Trajectory() {
            return trajectory;
        }
        /// <summary>
        /// Safe to call twice because of the disposed flag; exceptions from the native dispose are
        /// swallowed.
        /// </summary>
        public void Dispose() {
            if (disposed) {
                return;
            }

            disposed = true;
            try {
                nativeTracker?.Dispose();
            } catch (Exception) {
            }
        }

        public void Track(ImageFrame frame) {
            // Passes a default region, unlike the initializing calls, and adds a node flagged by
            // !IsTracking, so the node is still recorded when tracking is lost.
            var result = RunTracker(nativeTracker, frame, new ShortRectPair());
            var tracked = ToRect(result.Bbox, frame);
            var node = new TrajectoryNode(tracked, frame.GetTimestamp(), null, true);
            var found = result.IsTracking;
            Trajectory().AddNode(node, !found);
        }

        /// <summary>
        /// Builds a new tracker on the detection box and swaps it in only if it reports tracking.
        /// Otherwise the old tracker stays and no node is added. On success the trajectory gets a
        /// second node for the same frame timestamp, after the one from Track.
        /// </summary>
        public void UpdateWithDetection(ImageFrame frame, Rect rect,
            TrackerObjectData objectData) {
            var replacement = new MosseTracker();
            var options = new MosseTrackerOptions {Preset = TrackingPreset.Face};
            replacement.Initialize(options);
            var region = ToFixedRect(rect, frame);
            var result = RunTracker(replacement, frame, region);
            if (!result.IsTracking) {
                replacement.Dispose();
                return;
            }

            nativeTracker.Dispose();
            nativeTracker = replacement;
            Rect tracked = ToRect(result.Bbox, frame);
            var node = new TrajectoryNode(tracked, frame.GetTimestamp(), objectData, false);
            Trajectory().AddNode(node, false);
        }

        private static SafeMosseTrackerResult RunTracker(MosseTracker tracker, ImageFrame frame,
            ShortRectPair region) {
            // The image and session wrappers are disposed right after Update; the result is read
            // from the tracker afterward. The timestamp is passed as ticks cast to ulong.
            using (var context = new SafeImage(frame.GetPixelData(), frame.GetWidth(), frame.GetHeight(),
                   frame.GetStride(), (ulong)frame.GetTimestamp().Ticks))
            using (var session = new SafeMosseTrackerData(context, region)) {
                tracker.Update(session);
            }

            return (SafeMosseTrackerResult)tracker.GetResult();
        }

        /// <summary>
        /// Converts fractions to pixels by multiplying by the frame size and truncating to short,
        /// so coordinates must fit in the short range. Example: X 0.25 on a 622-wide frame gives
        /// 155.
        /// </summary>
        private static ShortRectPair ToFixedRect(Rect rect, ImageFrame frame) {
            var result = new ShortRectPair();
            result.Offset.Left = (short)(rect.X * frame.GetWidth());
            result.Offset.Top = (short)(rect.Y * frame.GetHeight());
            result.Size.Width = (short)(rect.Width * frame.GetWidth());
            result.Size.Height = (short)(rect.Height * frame.GetHeight());
            return result;
        }

        /// <summary>
        /// The inverse of ToFixedRect, dividing the pixel values by the frame size. A round trip
        /// can lose up to a pixel to truncation.
        /// </summary>
        private static Rect ToRect(ShortRectPair rect, ImageFrame frame) {
            var x = (float)rect.Offset.Left / frame.GetWidth();
            var y = (float)rect.Offset.Top / frame.GetHeight();
            var width = (float)rect.Size.Width / frame.GetWidth();
            var height = (float)rect.Size.Height / frame.GetHeight();
            return new Rect {X = x, Y = y, Width = width, Height = height};
        }
    }

    internal class ModelDetector<TDetector> : IDisposable
        where TDetector : DetectorBase {
        private readonly ModelPool<TDetector> pool;

        public ModelDetector(byte[] model, ComputeDevice device) {
            // An integrated device gets a pool of 4 instances and any other device gets 1.
            var instances = device.IsIntegrated() ? 4 : 1;
            pool = new ModelPool<TDetector>(model, device.Index(),
                1, instances);
        }

        public IReadOnlyList<Detection> Detect(ImageFrame frame,
            float horizontalScale, float verticalScale) {
            var input = new ScaledImageInput(frame, horizontalScale, verticalScale);
            // Wraps the single frame in a one-item batch and returns the detections for that item.
            return pool.Context.DetectBatch(
                new List<ScaledImageInput> {input}).First();
        }

        public void Dispose() {
            pool.Dispose();
        }
    }
}
