/*
 * Counts people per zone by detecting corners inside each zone's pixel rectangle. Corners on mask
 * cells equal to zero are skipped, and each remaining corner adds a weight that depends on its row
 * through the perspective mapper. The weight sum is multiplied by scale and divided by the weight
 * of the bottom row. The method starts disabled. Calibrate receives a reference total from the
 * plugin, re-estimates the exponent, compares its own total with the reference and corrects scale,
 * so CountZones, Calibrate and the private helpers share scale, exponent, baseWeight and
 * matchCount.
 */
using PluginContracts;
using System.Collections.Generic;
using CrowdCounter.Common;
using PluginTools;
using System.Windows;
using System.Drawing;
using System;
using System.Linq;
using Size = System.Drawing.Size;

namespace CrowdCounterPlugins
{
    public class CalibratingCountMethod : CrowdCountMethod
    {
        /// <summary>
        /// Number of consecutive calibrations that landed within 30% of the reference total; a miss
        /// resets it to 0, and four matches in a row in Precise mode enable the method.
        /// </summary>
        private int matchCount = 0;
        /// <summary>
        /// Weight of the bottom pixel row, recomputed at the start of every CountZones call and
        /// used by CountZone as the divisor, so a corner on the bottom row adds exactly scale to
        /// the zone total before truncation.
        /// </summary>
        private double baseWeight;
        /// <summary>
        /// Multiplier on the normalised corner weights; it starts at 9 and only Calibrate changes
        /// it.
        /// </summary>
        private double scale = 9;
        /// <summary>
        /// Power applied to perspective distance in DistanceWeight; each calibration replaces it
        /// with the result of EstimateExponent, which falls back to -1.
        /// </summary>
        private double exponent = -1;

        public CalibratingCountMethod()
        {
            // Its counts stay out of the plugin's averaging until Calibrate enables it.
            enabled = false;
        }

        public override void Prepare(ImageFrame frame, FrameProcessor processor, List<DetectZoneDef> zones, PerspectiveMapper mapper)
        {
        }

        public override int[] CountZones(ImageFrame frame, FrameProcessor processor, List<DetectZoneDef> zones,
            PerspectiveMapper mapper, CrowdCounterMode mode, CrowdCounterSettings settings)
        {
            int height = frame.fieJBZUDgb3();
            baseWeight = DistanceWeight(height - 1, height, mapper);
            int[] cnts = new int[zones.Count];
            List<Rectangle> rects = new List<Rectangle>(zones.Count);
            foreach (var zone in zones)
            {
                Rect rect = zone.Zone;
                Rectangle processedRectangle = ToPixelRect(rect, new Size(frame.yWRJBfJAlO0(), frame.fieJBZUDgb3()));
                rects.Add(processedRectangle);
            }

            // One detector is built per call and reused for every zone.
            CornerDetector converter = new CornerDetector(frame);
            for (int i = 0; i < rects.Count; ++i)
            {
                var rect = rects[i];
                // CountZone reads the baseWeight set above, so it must run after that assignment.
                int currentZoneCnt = CountZone(converter, new Size(frame.yWRJBfJAlO0(), frame.fieJBZUDgb3()), rect, processor, mapper);
                cnts[i] = currentZoneCnt;
            }

            return cnts;
        }
        
        public override int GetInterval()
        {
            return 3;
        }

        public override void Calibrate(ImageFrame frame, FrameProcessor processor, List<DetectZoneDef> zones, PerspectiveMapper mapper,
            int totalCount, CrowdCounterMode mode)
        {
            // Once enabled, the method is no longer calibrated.
            if (enabled)
            {
                return;
            }
            // Reference totals under 5 are ignored.
            if (totalCount < 5)
            {
                return;
            }

            exponent = EstimateExponent(frame, mapper);

            // Counts in Precise mode with null settings, which CountZones never reads.
            var cnts = CountZones(frame, processor, zones, mapper, CrowdCounterMode.Precise, null);
            int histCnt = 0;
            foreach (int cnt in cnts)
            {
                histCnt += cnt;
            }

            if (histCnt==0)
            {
                // No corners were counted, so scale rises by 30% (9 becomes 11.7) and matchCount
                // is left unchanged.
                scale *= 1.3;
                return;
            }

            // Example: a total of 20 with an own count of 10 gives |20-10|/20 = 0.5, a miss, so
            // matchCount resets and scale doubles; an own count of 16 gives 0.2, a match.
            if (((double)Math.Abs(totalCount - histCnt))/(double)totalCount < 0.3)
            {
                matchCount++;
                if (matchCount >= 4 && mode == CrowdCounterMode.Precise)
                {
                    enabled = true;
                }
            }
            else
            {
                matchCount = 0;
                scale *= (double) totalCount/(double) histCnt;
            }
        }
        

        /// <summary>
        /// Compares the corner count in a band starting at the bottom row with one starting at
        /// mid-height, each as tall as the mapper's distance for its row, and solves for the power
        /// linking band height to corner count; it returns -1 if a height is not positive, a count
        /// is zero, or the heights or counts are equal.
        /// </summary>
        private double EstimateExponent(ImageFrame frame, PerspectiveMapper mapper)
        {
            CornerDetector converter = new CornerDetector(frame);
            int height = frame.fieJBZUDgb3();
            int width = frame.yWRJBfJAlO0();

            int borderCal1 = height - 1;
            int calHeight1 = (int)mapper.GetDistance(height, borderCal1, 0);
            if (calHeight1 <= 0)
            {
                return -1;
            }
            Rectangle calArea1 = new Rectangle(0, borderCal1, width, calHeight1);
            int preStepCnt = converter.DetectCorners(calArea1).Count;

            // Поднимемся до середины и сравним
            int border = height / 2;
            int calHeight = (int)mapper.GetDistance(height, border, 0);
            if (calHeight <= 0)
            {
                return -1;
            }
            Rectangle calArea = new Rectangle(0, border, width, calHeight);
            int postStepCnt = converter.DetectCorners(calArea).Count;

            if (preStepCnt == 0 || postStepCnt == 0 || calHeight1 == calHeight || preStepCnt == postStepCnt)
            {
                return -1;
            }

            double preMaskMult;
            double postMaskMult;
            if (calHeight1 < calHeight)
            {
                preMaskMult= preStepCnt;
                postMaskMult = postStepCnt;
            }
            else
            {
                // When the bottom band is not the shorter one, both counts become per-row
                // densities before the ratio is taken.
                preMaskMult = ((double)preStepCnt / calHeight1);
                postMaskMult = ((double)postStepCnt / calHeight);
            }
            double kMult = preMaskMult/postMaskMult;
            
            // Example: heights 40 and 20 with counts 80 and 20 give densities 2 and 1, so kMult is
            // 2 and the result is ln 2 / ln 2 = 1.
            return Math.Log((double)calHeight1 / calHeight) / Math.Log(kMult);
        }

        private int CountZone(CornerDetector detector, Size frameSize, Rectangle zoneRect, FrameProcessor processor, PerspectiveMapper mapper)
        {
            int height = frameSize.Height;
            int width = frameSize.Width;

            // Corner positions are linear indexes into the frame, stored row by row with the frame
            // width as the stride.
            List<int> misIndexes = detector.DetectCorners(zoneRect);
            double headCnt = 0;
            var mask = processor.Mask;
            // Mask cells are squares with a side of width / ColumnCount pixels on both axes; for
            // example, width 640 and 64 columns give 10, so index 6405 (y 10, x 5) maps to cell
            // [1, 0].
            int stepInPixels = width / processor.ColumnCount();
            foreach (int position in misIndexes)
            {
                int y = position / width;
                int x = position % width;

                int indexX = x / stepInPixels;
                int indexY = y / stepInPixels;
                if (mask[indexY, indexX] == 0)
                {
                    continue;
                }
                headCnt += DistanceWeight(y, height, mapper);
            }

            return (int)(scale * headCnt / baseWeight);
        }

        private double DistanceWeight(double y, double height, PerspectiveMapper mapper)
        {
            double yDistance = mapper.GetDistance(height, y, 0);
            // Distances of 1 or less weigh 1; otherwise, with exponent -1, a distance of 4 weighs
            // 0.25.
            if (yDistance <= 1)
            {
                return 1;
            }

            return Math.Pow(yDistance, exponent);
        }
    }
}
