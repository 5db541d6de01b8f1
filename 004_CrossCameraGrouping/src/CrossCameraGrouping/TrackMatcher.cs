/*
 * Decides whether a new detection continues an existing track, and with what similarity.
 * TryMatchTrack extrapolates the track's box to the detection's time with PredictRect and rejects
 * gaps over 10 s and boxes outside a widened window. It then averages appearance distances to
 * every path sample through GetPatternDistance. A very close appearance is accepted at once;
 * otherwise the box must pass a tighter window and a size check.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Gardalor.Analysis;
using Gardalor.Archiving.InteractiveSearch;
using InteractiveSearch.Common;
using InteractiveSearch.Common.Indexes;
using Timing;

using IndexatorSearchParams = Gardalor.Archiving.InteractiveSearch.InteractiveSearchIndexatorParams;
namespace CrossCameraGrouping
{
    internal static class TrackMatcher
    {
        /// <summary>
        /// path must hold at least one sample, since Last is taken first. similarity stays 0 on
        /// rejections that happen before the appearance step.
        /// </summary>
        public static bool TryMatchTrack(TrackSample sample,
            List<TrackSample> path,
            bool flag,
            out double similarity)
        {
            var pathActual = path.Last();
            similarity = 0.0;

            var lastActualRect = pathActual.Box;
            var rpActualRect = sample.Box;

            RectangleF predictedRect;
            float predictedGoneTime;
            PredictRect(path, sample.Time, out predictedRect, out predictedGoneTime);

            var timeDelta = (float) (sample.Time - pathActual.Time).TotalMilliseconds;
            // k is the share of the elapsed time in elapsed plus observed track time. Example: a
            // 500 ms gap after a 1500 ms track gives k = 0.25.
            var k = timeDelta / (timeDelta + predictedGoneTime);

            if (timeDelta > 5 * 2000)
            {
                return false;
            }


            // Allowed drift grows linearly with the gap; 400 ms allows 0.5 horizontally and 0.24
            // vertically.
            var deltaWidth = 0.00125f * timeDelta;
            var deltaHeight = 0.0006f * timeDelta;

            var predicLeftMax = (float) (predictedRect.Left + deltaWidth);
            var predicRightMax = (float) (predictedRect.Right + deltaWidth);
            var predicTopMax = (float) (predictedRect.Top + deltaHeight);
            var predicBottomMax = (float) (predictedRect.Bottom + deltaHeight);

            var predicLeftMin = (float) (predictedRect.Left - deltaWidth);
            var predicRightMin = (float) (predictedRect.Right - deltaWidth);
            var predicTopMin = (float) (predictedRect.Top - deltaHeight);
            var predicBottomMin = (float) (predictedRect.Bottom - deltaHeight);

            // The two rectangles are the prediction shifted by minus and by plus the drift, so
            // IsInsideBounds tests each edge of the sample against the predicted edge ± (drift +
            // tolerance).
            var maxRect = new RectangleF(predicLeftMin, predicTopMin, predicRightMin - predicLeftMin,
                predicBottomMin - predicTopMin);
            var minRect = new RectangleF(predicLeftMax, predicTopMax, predicRightMax - predicLeftMax,
                predicBottomMax - predicTopMax);
            // The tolerance widens each bound, so the second check with smaller tolerances is
            // tighter than this one.
            if (!IsInsideBounds(maxRect, minRect, rpActualRect, 0.25f, 0.14f))
            {
                return false;
            }

            // Only samples with a usable appearance index count toward the average distance;
            // with none, the distance is treated as maximal.
            int sum = 0;
            double dist = 0;
            var realThingIndex = sample.Index as McIndex;
            foreach (var t in path)
            {
                var patternInPath = t.Index as McIndex;
                if (patternInPath != null && realThingIndex != null)
                {
                    if (patternInPath.ObjectIndex != null && realThingIndex.ObjectIndex != null)
                    {
                        var curDist = GetPatternDistance(patternInPath, realThingIndex);
                        {
                            dist += curDist;
                            sum++;
                        }
                    }
                }
            }

            // With no comparable pair the distance is double.MaxValue, which makes the exponent
            // infinite and the similarity 0.
            dist = sum > 0 ? dist / sum : double.MaxValue;

            // Logistic curve centred on 0.15. A distance of 0.15 gives 0.5; 0.05 gives about 0.993
            // and is accepted at once, while 0.06 gives about 0.989 and is not.
            var special = 1 / (1 + Math.Exp(50 * (dist - 0.15)));
            similarity = special;

            if (special > 0.99) return true;

            if (!IsInsideBounds(maxRect, minRect, rpActualRect, 0.125f, 0.07f))
            {
                return false;
            }

            return IsSimilarSize(lastActualRect, rpActualRect);
        }

        private static bool IsBetween(double min, double max, double tolerance, double value)
        {
            return value >= min - tolerance && value <= max + tolerance;
        }

        /// <summary>
        /// Extrapolates each edge with a Lagrange polynomial through the last three samples, or
        /// fewer if the path is shorter. Samples at 0 and 100 ms predicted at 200 ms get weights −1
        /// and 2, so left = 2·L1 − L0, and a single sample gets weight 1 and is used as is.
        /// goneTime is the span from the oldest sample used to the last one.
        /// </summary>
        private static void PredictRect(List<TrackSample> samples,
            DateTime time,
            out RectangleF predictedRect,
            out float goneTime)
        {
            float left = 0;
            float top = 0;
            float right = 0;
            float bottom = 0;

            int offIndex = Math.Max(0, samples.Count - 3);
            goneTime = (float) (samples.Last().Time - samples[offIndex].Time).TotalMilliseconds;
            var avgDt = new DateTime[samples.Count];
            for (int j = samples.Count - 1; j >= offIndex; j--)
            {
                avgDt[j] = samples[j].Time;
            }

            for (int j = samples.Count - 1; j >= offIndex; j--)
            {
                var dt1 = avgDt[j];
                var k = 1f;
                for (int m = samples.Count - 1; m >= offIndex; m--)
                {
                    if (j != m)
                    {
                        var dt2 = avgDt[m];
                        k *= (float) ((time - dt2).TotalMilliseconds / (dt1 - dt2).TotalMilliseconds);
                    }
                }

                var rect = samples[j].Box;
                left += k * rect.Left;
                top += k * rect.Top;
                right += k * rect.Right;
                bottom += k * rect.Bottom;
            }

            predictedRect = new RectangleF(left, top,
                right - left, bottom - top);
        }

        private static bool IsInsideBounds(RectangleF minBounds, RectangleF maxBounds, RectangleF actual, float horizontalTolerance, float verticalTolerance)
        {
            return IsBetween(minBounds.Left, maxBounds.Left, horizontalTolerance, actual.Left) &&
                   IsBetween(minBounds.Right, maxBounds.Right, horizontalTolerance, actual.Right) &&
                   IsBetween(minBounds.Top, maxBounds.Top, verticalTolerance, actual.Top) &&
                   IsBetween(minBounds.Bottom, maxBounds.Bottom, verticalTolerance, actual.Bottom);
        }

        /// <summary>
        /// Rejects a box with a side under 0.001. Otherwise it compares the product of the larger
        /// width and height with that of the smaller ones. For example, 0.1×0.2 against 0.12×0.2
        /// gives 0.024/0.02 = 1.2, below 2, so they match.
        /// </summary>
        private static bool IsSimilarSize(RectangleF first, RectangleF second)
        {
            var minW = Math.Min(first.Width, second.Width);
            var minH = Math.Min(first.Height, second.Height);
            if (minW < 0.001f || minH < 0.001f) return false;
            var maxW = Math.Max(first.Width, second.Width);
            var maxH = Math.Max(first.Height, second.Height);
            return maxW * maxH / (minW * minH) < 2;
        }

        /// <summary>
        /// Uses the pattern's threshold, or 0 without a signature. For McIndex, avgDist is the mean
        /// distance over the search's patterns, or float.MaxValue on the AND path and when no
        /// comparison runs.
        /// </summary>
        private static float GetPatternDistance(MotionObjectIndex pattern, MotionObjectIndex index)
        {
            var mcIndex = (McIndex) pattern;
            double similarTheshold = 0;
            if (mcIndex?.ObjectIndex != null)
                similarTheshold = mcIndex.ObjectIndex.SimilarThreshold;
            var setting = new IndexatorSearchParams(index, similarTheshold);
            float avgDist;
            pattern.CountPatternMatches(setting, out avgDist);
            return avgDist;
        }
    }
}
