/*
 * Finds objects that appear in a video stream and then stay still, by comparing texture features
 * for each pixel across a rolling history of frames. AbandonedObjectDetector keeps only frames
 * that arrive on an evenly spaced schedule. It turns each kept frame into grayscale and then into
 * an 8-value gradient vector per pixel, and it stores these snapshots newest first in a
 * fixed-length list; every fifth evicted snapshot goes to a longer-term sampled list. Once the
 * history is full, FeatureClassifier checks each textured pixel: its current texture must persist
 * through the newest frames while being absent from older and sampled frames. BlobDetector groups
 * the marked pixels into boxes, which are returned as TrackedObject results stamped with the frame
 * time.
 */
using AbandonedObject.Common;
using AnalysisEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using PluginContracts;
using PluginTools;
using static AbandonedObjectDetection.DetectorParameterFactory;
using static PluginTools.GrayConverter;
using static AbandonedObjectDetection.FeatureClassifier;

namespace AbandonedObjectDetection
{
    #region Вспомогательные типы

    /// <summary>
    /// Параметры анализа, зависящие от метода
    /// </summary>
    public struct DetectorParameters
    {
        /// <summary>
        /// Кол-во хранимых кадров
        /// </summary>
        public int BaselineFrames;

        /// <summary>
        /// Кол-во кадров для остывания
        /// </summary>
        public int RecentFrames;

        /// <summary>
        /// Cap on the long-term sampled list; AddFrame drops the oldest sampled snapshot once the
        /// count goes past it.
        /// </summary>
        public int MaxSampledFrames;

        /// <summary>
        /// Passed to HasSmallDeviation: a pixel whose largest absolute gradient component is at or
        /// below this is treated as flat and never classified.
        /// </summary>
        public double StaticThreshold;

        /// <summary>
        /// The share of the newest BaselineFrames snapshots that match the current feature must be
        /// strictly greater than this.
        /// </summary>
        public double MinHitRatio;

        /// <summary>
        /// The share of older snapshots that already match must stay strictly below this, so
        /// texture that was there before is not flagged.
        /// </summary>
        public double MaxBackgroundRatio;

        /// <summary>
        /// Sets how far back the oldest baseline match must reach: its index must be at least (1 -
        /// ratio) * BaselineFrames.
        /// </summary>
        public double LatePositionRatio;
    }

    internal struct TrackedObjectState
    {
        public BrickImage CurrentTrack;
        public BrickImage PreviousTrack;
        public BrickImage BaseTrack;
        public bool IsAbandonedState;
        public bool IsStableState;
        public bool IsFlagged;
    }

    #endregion

    /// <summary>
    /// Holds the frame history for one settings object; frames must keep the same size, since the
    /// gray buffer is sized from the first frame and reused.
    /// </summary>
    internal class AbandonedObjectDetector
    {
        public AbandonedObjectDetector(AbandonedObjectSettings settings)
        {
            _settings = settings;
            _parameters = CreateDetectorParameters(settings);

            _snapshots = new List<FrameSnapshot>();
            _sampledSnapshots = new List<FrameSnapshot>();

            // Snapshot count at which detection starts and beyond which the oldest snapshot is
            // evicted.
            _historyLength = _parameters.BaselineFrames + _parameters.RecentFrames;

            // AlarmTime plus AlarmTimeSec scaled by RecentFrames / BaselineFrames; with
            // AlarmTimeSec 60, 20 baseline and 10 recent frames the added part is 60 * 10 / 20 =
            // 30 s.
            _observationPeriod = settings.AlarmTime + TimeSpan.FromSeconds(
                settings.AlarmTimeSec * _parameters.RecentFrames / _parameters.BaselineFrames);
        }

        public List<TrackedObject> ProcessFrame(ImageInfo frame)
        {
            // The zone pixel map is rebuilt from the frame size on every call, before
            // CreateSnapshot reads it.
            if (_settings.Zone != null)
                _settings.Zone.InitPixelMap(frame.yWRJBfJAlO0(), frame.fieJBZUDgb3());

            var result = new List<TrackedObject>();

            // Frames that arrive too soon after the last kept one change nothing and yield an
            // empty list.
            if (IsTimeForNextFrame(frame.bVgJBiyYhJW()))
            {
                AddFrame(frame);

                // Detection runs only when the history is full; from then on the count stays at
                // _historyLength because AddFrame evicts.
                if (_snapshots.Count == _historyLength)
                {
                    var stObjs = FindStaticObjects(frame.yWRJBfJAlO0(), frame.fieJBZUDgb3(), frame);
                    
                    // Each box becomes a TrackedObject at the current frame time with Guid.Empty,
                    // and the last argument is that time minus AlarmTime.
                    result.AddRange(from stObj in stObjs
                                    select new TrackedObject(
                                        new Rect(new Point(stObj.Position.X,
                                                        stObj.Position.Y),
                                            new System.Windows.Size(stObj.Extent.Width,
                                                        stObj.Extent.Height)),
                                        frame.bVgJBiyYhJW(), Guid.Empty,
                                        frame.bVgJBiyYhJW() - _settings.AlarmTime));
                }
            }

            return result;
        }

        private bool IsTimeForNextFrame(DateTime time)
        {
            // Spreads _historyLength snapshots evenly over the observation period, e.g. 90 s over
            // 31 snapshots keeps one frame every 3 s.
            var timeBetweenFrames = TimeSpan.FromSeconds(
                _observationPeriod.TotalSeconds / (_historyLength - 1));

            // Index 0 holds the newest snapshot, so the gap is measured from the last kept frame;
            // because the comparison is strict, a frame exactly one interval later is skipped.
            return _snapshots.Count == 0 ||
                (time - _snapshots[0].Timestamp) > timeBetweenFrames;
        }

        private void AddFrame(ImageInfo frame)
        {
            // Вычисляем яркости пикселей для кадра
            var itemBrfs = CreateSnapshot(frame);

            // Newest first: the classifier reads indexes 0..BaselineFrames-1 as the most recent
            // frames and the rest as older ones.
            _snapshots.Insert(0, itemBrfs);

            if (_snapshots.Count > _historyLength)
            {
                // Only evictions with counter values 0, 5, 10, ... are copied, which gives a
                // sparse history reaching further back than the main list.
                if (_overflowCounter % 5 == 0)
                {
                    _sampledSnapshots.Insert(0, _snapshots[_snapshots.Count - 1]);
                }
                _overflowCounter++;

                if (_sampledSnapshots.Count > _parameters.MaxSampledFrames)
                {
                    // The sampled list is also newest first, so removing the last entry drops the
                    // oldest.
                    _sampledSnapshots.RemoveAt(_sampledSnapshots.Count - 1);
                }

                // Eviction comes after the copy so that the outgoing snapshot can be sampled
                // first.
                _snapshots.RemoveAt(_snapshots.Count - 1);
            }
        }

        private FrameSnapshot CreateSnapshot(ImageInfo frame)
        {
            int width = frame.yWRJBfJAlO0();
            int height = frame.fieJBZUDgb3();

            var result = new FrameSnapshot
            {
                Timestamp = frame.bVgJBiyYhJW()
            };

            // Allocated once and overwritten on each call; only the feature array is kept per
            // snapshot.
            if (_grayBuffer == null)
            {
                _grayBuffer = new byte[width * height];
            }

            int j = 0;

            for (var y = 0; y < height; y++)
            {
                // Row start uses the stride from vnVJB0quWTK rather than width * 3; each pixel is
                // then read as 3 bytes in B, G, R order.
                var math = y * frame.vnVJB0quWTK();

                for (var x = 0; x < width; x++)
                {
                    // перевод входного кадра из формата данных низкого уровня
                    var B = frame.R0yJBAGeUJZ()[math + 0];
                    var G = frame.R0yJBAGeUJZ()[math + 1];
                    var R = frame.R0yJBAGeUJZ()[math + 2];

                    // Luma is stored without row padding at index y * width + x, the layout
                    // ComputePixelGradient indexes.
                    _grayBuffer[j] = (byte)GetLuma(R, G, B, 0);
                    j++;
                    math += 3;
                }
            }

            // A new array for each snapshot, since the snapshot lists keep a reference to it;
            // border pixels and pixels outside the zone keep a default vector whose Values is
            // null.
            var bragTmp = new FeatureVector[width * height];

            // Для каждого пикселя вычисляем среднее значение по матрице 5х5, которое
            // указывает на сложность яркости пикселя.
            // Если было указано zone, то вычисляются только нужные
            // элементы, остальные остаются пустыми
            for (int y = 1; y < height - 1; y++)
            {
                for (var x = 1; x < width - 1; x++)
                {
                    // pixelMap is indexed [row, column]; values of zero or below lie outside the
                    // zone.
                    if (_settings.Zone == null ||
                            _settings.Zone.pixelMap[y, x] > 0)
                    {
                        var vec = ComputeFeatureVector(_grayBuffer, x, y, width, height, 5);
                        bragTmp[y * width + x] = vec;
                    }
                }
            }

            result.Features = bragTmp;

            return result;
        }

        private IEnumerable<BoundingBox> FindStaticObjects(int width, int height,
            ImageInfo frame)
        {
            return BlobDetector.DetectBlobs(BuildStaticMask(width, height), width, height,
                            _settings.MinObjectSize, _settings.MaxObjectSize);
        }

        private int[] BuildStaticMask(int width, int height)
        {
            int len = width * height;
            var result = new int[len];
            // Each marked pixel gets its own label, counting up from 1; unmarked pixels stay 0.
            int number = 1;

            var tmpVecs = new FeatureVector[_snapshots.Count][];
            var tmpVecs2 = new FeatureVector[_sampledSnapshots.Count][];

            for (var i = 0; i < len; i++)
            {
                var vec = _snapshots[0].Features[i];

                // Pixels without features (border, outside the zone) or with flat texture are
                // skipped, so only textured pixels are classified.
                if (vec.Values != null && !HasSmallDeviation(vec, _parameters.StaticThreshold))
                {
                    // Gathers each snapshot's whole feature array in history order, newest first,
                    // so the classifier can look up any pixel in any frame.
                    for (var m = 0; m < _snapshots.Count; m++)
                    {
                        tmpVecs[m] = _snapshots[m].Features;
                    }

                    for (var m = 0; m < _sampledSnapshots.Count; m++)
                    {
                        tmpVecs2[m] = _sampledSnapshots[m].Features;
                    }

                    // Passing the pixel index and width lets the classifier also compare the 8
                    // neighbours in every frame.
                    if (IsAbandonedInTrack(vec, tmpVecs, tmpVecs2,
                                     _parameters.BaselineFrames, _parameters.MinHitRatio,
                                     _parameters.MaxBackgroundRatio, _parameters.LatePositionRatio, width, i))
                    {
                        result[i] = number;
                        number++;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Per-pixel feature vectors of one kept frame, indexed y * width + x.
        /// </summary>
        private struct FrameSnapshot
        {
            public FeatureVector[] Features;

            /// <summary>
            /// Метка времени кадра
            /// </summary>
            public DateTime Timestamp;
        }

        /// <summary>
        /// Main history, newest first, with at most _historyLength entries.
        /// </summary>
        private readonly List<FrameSnapshot> _snapshots;
        /// <summary>
        /// Every fifth snapshot evicted from _snapshots, newest first, capped at MaxSampledFrames.
        /// </summary>
        private readonly List<FrameSnapshot> _sampledSnapshots;
        private readonly int _historyLength;
        private readonly AbandonedObjectSettings _settings;
        private byte[] _grayBuffer;
        /// <summary>
        /// Counts evictions; the value mod 5 decides which ones are sampled.
        /// </summary>
        private long _overflowCounter;
        private TimeSpan _observationPeriod;
        private DetectorParameters _parameters;
    }

    /// <summary>
    /// Matching within the newest frames uses distance threshold 1.2, while the background and
    /// sample checks use the looser 2.0, so older frames count as matching more readily.
    /// </summary>
    internal static class FeatureClassifier
    {
        /// <summary>
        /// Variant for a single pixel: history and samples hold one vector per frame, and the three
        /// conditions match IsAbandonedInTrack without neighbours.
        /// </summary>
        public static bool IsAbandoned(
            FeatureVector vector, FeatureVector[] history,
            FeatureVector[] samples, int baselineCount,
            double minHitRatio, double maxBackgroundRatio, double latePositionRatio)
        {
            bool cond1 = false;
            bool cond2 = false;
            bool cond3 = false;
            int counter = 0;
            int num = 0;

            for (int j = 0; j < baselineCount; j++)
            {
                if (IsSimilar(vector, history[j], 1.2))
                {
                    counter++;
                    num = j;
                }
            }

            // num ends as the highest matching index, i.e. the oldest matching baseline frame;
            // with 20 baseline frames and ratio 0.25 that index must be at least 15.
            if ((double)counter / (double)baselineCount > minHitRatio && num >= (1.0 - latePositionRatio) * baselineCount)
            {
                cond1 = true;
            }

            counter = 0;

            for (int j = baselineCount; j < history.Length; j++)
            {
                if (IsSimilar(vector, history[j], 2.0))
                {
                    counter++;
                }
            }

            if ((double)counter / (double)(history.Length - baselineCount) < maxBackgroundRatio)
            {
                cond2 = true;
            }

            counter = samples.Count(t1 => IsSimilar(vector, t1, 2.0));

            // An empty sample list passes; otherwise fewer than 1% of samples may match.
            if (samples.Length == 0)
            {
                cond3 = true;
            }
            else if ((double)counter / (double)samples.Length < 0.01)
            {
                cond3 = true;
            }

            return (cond2 && cond1 && cond3);
        }

        /// <summary>
        /// A frame counts as a match if the vector is similar to the pixel or any of its 8
        /// neighbours there, so a one-pixel shift still matches; all three conditions must hold.
        /// </summary>
        public static bool IsAbandonedInTrack(
            FeatureVector vector, FeatureVector[][] history,
            FeatureVector[][] samples, int baselineCount,
            double minHitRatio, double maxBackgroundRatio, double latePositionRatio, int width, int index)
        {
            bool cond1 = false;
            bool cond2 = false;
            bool isEnoughOne = false;
            int counter = 0;
            int num = 0;

            for (int j = 0; j < baselineCount; j++)
            {
                if (IsSimilarInNeighborhood(vector, history[j], index, width, 1.2))
                {
                    counter++;
                    num = j;
                }
            }

            // E.g. baselineCount 20, minHitRatio 0.5: at least 11 matching frames are needed, and
            // one of them must be at index 15 or beyond when latePositionRatio is 0.25.
            if ((double)counter / (double)baselineCount > minHitRatio && num >= (1.0 - latePositionRatio) * baselineCount)
            {
                cond1 = true;
            }

            counter = 0;

            // On a jagged array GetLength(0) is the number of frames; this loop covers only the
            // older, non-baseline part.
            for (int j = baselineCount; j < history.GetLength(0); j++)
            {
                if (IsSimilarInNeighborhood(vector, history[j], index, width, 2.0))
                {
                    counter++;
                }
            }

            if ((double)counter / (double)(history.GetLength(0) - baselineCount) < maxBackgroundRatio)
            {
                cond2 = true;
            }

            counter = 0;

            // Samples are the long-term thinned snapshots, checked at the same looser threshold.
            for (int j = 0; j < samples.GetLength(0); j++)
            {
                if (IsSimilarInNeighborhood(vector, samples[j], index, width, 2.0))
                {
                    counter++;
                }
            }

            if (samples.GetLength(0) == 0)
            {
                isEnoughOne = true;
            }
            else if ((double)counter / (double)samples.GetLength(0) < 0.01)
            {
                isEnoughOne = true;
            }

            return (cond2 && cond1 && isEnoughOne);
        }

        /// <summary>
        /// Averages ComputePixelGradient over a size×size window ending at (x, y), i.e. rows
        /// y-size+1..y and columns x-size+1..x, skipping outer-border pixels; with size 5 at (2, 2)
        /// only rows and columns 1..2 remain, so 4 gradients are averaged.
        /// </summary>
        public static FeatureVector ComputeFeatureVector(
            byte[] gray, int x, int y, int width, int height, int size = 3)
        {
            var vec = new FeatureVector
            {
                Values = new double[8]
            };
            int num = 0;

            for (int i = 0; i < size; i++)
            {
                int y1 = y - i;

                if (y1 >= 1 && y1 < height - 1)
                {
                    for (int j = 0; j < size; j++)
                    {
                        int x1 = x - j;

                        if (x1 >= 1 && x1 < width - 1)
                        {
                            num++;

                            var tmpVec = ComputePixelGradient(gray, x1, y1, width, height);

                            for (int k = 0; k < vec.Values.Length; k++)
                            {
                                vec.Values[k] += tmpVec.Values[k];
                            }
                        }
                    }
                }
            }

            // With one pixel the sum is already its gradient; with none, all values stay 0.
            if (num <= 1)
            {
                return vec;
            }

            for (int i = 0; i < vec.Values.Length; i++)
            {
                vec.Values[i] = vec.Values[i] / num;
            }

            return vec;
        }

        /// <summary>
        /// Reads exactly 8 values, so Values must be non-null with at least 8 entries;
        /// BuildStaticMask checks for null first.
        /// </summary>
        public static bool HasSmallDeviation(FeatureVector vector, double threshold)
        {
            double maxValue = 0;

            for (int j = 0; j < 8; j++)
            {
                double absVal = Math.Abs(vector.Values[j]);
                if (absVal > maxValue)
                {
                    maxValue = absVal;
                }
            }

            return (maxValue <= threshold);
        }

        /// <summary>
        /// Eight differences of neighbour minus centre, each within -255..255, going clockwise from
        /// row y-1 column x: up, up-right, right, down-right, down, down-left, left, up-left.
        /// Requires 1 ≤ x ≤ width-2 and 1 ≤ y ≤ height-2, which ComputeFeatureVector ensures.
        /// </summary>
        private static FeatureVector ComputePixelGradient(
            byte[] gray, int x, int y, int width, int height)
        {
            var vec = new FeatureVector
            {
                Values = new double[8]
            };

            byte currentP = gray[y * width + x];
            byte left = gray[(y - 1) * width + x];
            byte leftTop = gray[(y - 1) * width + x + 1];
            byte leftBottom = gray[y * width + x + 1];
            byte bottom = gray[(y + 1) * width + x + 1];
            byte bottomTop = gray[(y + 1) * width + x];
            byte bottomBotto = gray[(y + 1) * width + x - 1];
            byte top = gray[y * width + x - 1];
            byte topTop = gray[(y - 1) * width + x - 1];

            vec.Values[0] = left - currentP;
            vec.Values[1] = leftTop - currentP;
            vec.Values[2] = leftBottom - currentP;
            vec.Values[3] = bottom - currentP;
            vec.Values[4] = bottomTop - currentP;
            vec.Values[5] = bottomBotto - currentP;
            vec.Values[6] = top - currentP;
            vec.Values[7] = topTop - currentP;

            return vec;
        }

        private static bool IsSimilar(
            FeatureVector first, FeatureVector second, double threshold)
        {
            // A missing vector on either side never matches, so pixels without features never
            // count as similar.
            if (first.Values == null || second.Values == null)
            {
                return false;
            }

            // Euclidean distance divided by vector length: for 8 values, threshold 1.2 means
            // distance under 9.6, and 2.0 means under 16.
            return (Math.Sqrt(
                first.Values.Select((t, i) => (t - second.Values[i]) *
                   (t - second.Values[i])).Sum()) / first.Values.Length < threshold);
        }

        /// <summary>
        /// True if the vector matches any entry of the 3×3 block centred on index in the flat frame
        /// array.
        /// </summary>
        private static bool IsSimilarInNeighborhood(
            FeatureVector vector, FeatureVector[] frame, int index, int width, double threshold)
        {
            var len = frame.Length;
            var item = frame[index];
            // If the block would run past the start or end of the array, only the centre is
            // compared; callers pass columns 1..width-2, so x±1 stays within the row.
            if (index - width - 1 < 0 || index + width + 1 >= len)
            {
                item = frame[index];
                return IsSimilar(vector, item, threshold);
            }

            return new[]
            {
                item, frame[index + 1], frame[index - 1], frame[index + width], frame[index - width],
                frame[index - width + 1], frame[index - width - 1], frame[index + width + 1], frame[index + width - 1]
            }
            .Any(hog => IsSimilar(vector, hog, threshold));
        }
    }

    /// <summary>
    /// A struct holding an array reference, so copies share the same Values array.
    /// </summary>
    internal struct FeatureVector
    {
        public double[] Values;
    }

    internal interface IAlarmTimeProvider
    {
        /// <summary>
        /// Интервал проверки объекта
        /// </summary>
        TimeSpan CalculateAlarmTime(AbandonedObjectSettings settings);
    }

    internal struct ThresholdSet
    {
        public float X;
        public float Y;
        public float Width;
        public float Height;
        public float Confidence;
    }
}
