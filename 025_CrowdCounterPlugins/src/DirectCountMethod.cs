/*
 * Counts people per zone directly from the processor's regions, working in processor grid
 * coordinates. Each region's area is pro-rated by the part of its rectangle that falls inside the
 * zone, divided by the expected head area from the perspective mapper, and adjusted by a
 * multiplier based on how much of the region's bounding box it fills. The method is enabled from
 * construction and never calibrates.
 */
using PluginContracts;
using System.Collections.Generic;
using CrowdCounter.Common;
using PluginTools;
using System.Linq;
using System.Windows;

namespace CrowdCounterPlugins
{
    public class DirectCountMethod : CrowdCountMethod
    {
        public DirectCountMethod()
        {
            enabled = true;
        }

        public override void Prepare(ImageFrame frame, FrameProcessor processor, List<DetectZoneDef> zones, PerspectiveMapper mapper)
        {
        }

        public override int[] CountZones(ImageFrame frame, FrameProcessor processor, List<DetectZoneDef> zones, PerspectiveMapper mapper, CrowdCounterMode mode, CrowdCounterSettings settings)
        {
            // Tallest overlap between any zone and any region, in grid rows, with a floor of 1, so
            // this value is at least 0.1.
            double height = MaxZoneHeadHeight(processor, zones) * 0.1;

            int[] cnts = new int[zones.Count];
            for (int i = 0; i < zones.Count; ++i)
            {
                var zone = zones[i].Zone;
                cnts[i] = CountZone(processor, zone, height, mapper, mode, settings);
            }

            return cnts;
        }

        public override int GetInterval()
        {
            // Has no effect because the plugin calibrates only disabled methods and this one stays
            // enabled.
            return -1;
        }

        public override void Calibrate(ImageFrame frame, FrameProcessor processor, List<DetectZoneDef> zones, PerspectiveMapper mapper, int totalCount, CrowdCounterMode mode)
        {
        }

        private static double MaxZoneHeadHeight(FrameProcessor processor, List<DetectZoneDef> zones)
        {
            double res = 1;
            foreach (ProcessorRegion head in processor.Regions)
            {
                foreach (DetectZoneDef zone in zones)
                {
                    Rect thisZone = zone.Zone;
                    // Converts the zone's fractional rect into grid units; Rect is a struct, so
                    // the zone definition itself is unchanged.
                    thisZone.Scale(processor.ColumnCount(), processor.RowCount());
                    thisZone.Intersect(RegionRects.ToRect(head));
                    // Rect.Intersect yields Rect.Empty when the two rectangles do not overlap.
                    if (thisZone == Rect.Empty)
                    {
                        continue;
                    }
                    double headHeight = thisZone.Height;
                    if (headHeight > res)
                    {
                        res = headHeight;
                    }
                }
            }

            return res;
        }

        private static int CountZone(FrameProcessor processor, Rect zoneRect, double height, PerspectiveMapper mapper, CrowdCounterMode mode, CrowdCounterSettings settings)
        {
            int res = 0;
            Rect zone = zoneRect;
            zone.Scale(processor.ColumnCount(), processor.RowCount());

            foreach (ProcessorRegion head in processor.Regions)
            {
                res += CountHead(head, zone, height, mapper);
            }
            return res;
        }

        private static int CountHead(ProcessorRegion head, Rect zone, double height, PerspectiveMapper mapper)
        {
            int headSize = head.GetSize();
            double head2dSize = mapper.GetHeadArea(headSize, head.GetBottom(), height);
            // A non-positive expected head area means the region counts as nobody.
            if (head2dSize <= 0)
            {
                return 0;
            }

            Rect headRect = RegionRects.ToRect(head);
            double headRectArea = RegionSizer.GetArea(headRect);
            // Zero-area rectangles return early, before they are used as a divisor below.
            if (headRectArea < double.Epsilon)
            {
                return 0;
            }

            headRect.Intersect(zone);

            if (headRect == Rect.Empty)
            {
                return 0;
            }
            double intersectRectArea = RegionSizer.GetArea(headRect);
            // For example, a region area of 200 with half of its rect inside the zone gives 100;
            // with head2dSize 50 that is 2 people.
            double heatMapHeadArea = head.GetArea() * (intersectRectArea / headRectArea);
            double peopleCnt = heatMapHeadArea / head2dSize;

            double headRectWidthInPixels = head.GetRight() - head.GetLeft();
            double headRectHeightInPixels = head.GetBottom() - head.GetTop();
            // Pixel area of the region's bounding box; in the example, a 20 by 10 box gives 200,
            // so the fill ratio is 0.5 and the multiplier is 1.
            double headRatio = headRectWidthInPixels * headRectHeightInPixels;
            double heatMapHeadRatio = heatMapHeadArea / headRatio;
            var multiplier = HeadRatioMultiplier(heatMapHeadRatio);
            peopleCnt *= multiplier;

            // Any region that reaches this point counts as at least one person; larger values are
            // truncated, so 2.7 becomes 2.
            if (peopleCnt < 1)
            {
                return 1;
            }
            return (int)peopleCnt;
        }

        private static double HeadRatioMultiplier(double ratio)
        {
            return 0.5/ratio;
        }
    }
}
