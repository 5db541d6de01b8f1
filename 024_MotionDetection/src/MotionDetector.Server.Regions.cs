using System.Collections.Generic;
using m7PtxAxH3O98Jrwsbct;
using PluginTools;

namespace MotionDetection
{
    partial class NativeDetector
    {
        /// <summary>
        /// Drops the native detector, if any, and creates a new one.
        /// </summary>
        public void Recreate()
        {
            Release();
            NativeMethods.CreateDetector(ref handle);
        }

        public void ClearRegions()
        {
            NativeMethods.ResetState(ref handle);
        }

        public void AddRegion(ref NativeFrame zone)
        {
            NativeMethods.SetFrameData(ref handle, ref zone);
        }

        public void SetFlagEnabled(bool enabled)
        {
            NativeMethods.SetFlagEnabled(ref handle, enabled);
        }
    }

    public partial class MotionDetectionFilter
    {
        /// <summary>
        /// The region the cursor points at, as a result of its own: its pixels labelled 1.
        /// </summary>
        private unsafe DetectionResult ReadRegionResult()
        {
            var x = new int[regionCursor.Count];
            var y = new int[regionCursor.Count];
            var labels = new short[height, width];
            for (int i = 0; i < x.Length; i++)
            {
                x[i] = regionCursor.X[i];
                y[i] = regionCursor.Y[i];
                labels[y[i], x[i]] = 1;
            }
            return new DetectionResult(labels, new List<RegionSegment> { new RegionSegment(x, y) });
        }
    }
}
