using System.Collections.Generic;
using System.Windows;
using PluginContracts;
using AnalysisEngine;

namespace FaceDetection
{
    /// <summary>
    /// The engine's entry its channel calls, over its private search: the frame processor's
    /// map as cells, searched region by region until one gives faces.
    /// </summary>
    internal sealed partial class FaceDetectionEngine
    {
        public unsafe List<Rect> DetectFaces(TimedFrame coreFrame, FrameMap frame)
        {
            int columns = frame.ColumnCount(), rows = frame.RowCount();
            var map = new short[columns * rows];
            for (var y = 0; y < rows; y++)
                for (var x = 0; x < columns; x++)
                    map[y * columns + x] = frame.Mask[y, x];
            fixed (short* cells = map)
            {
                foreach (var region in frame.Regions)
                {
                    var faces = FindFaces(new MapRegion(region, columns), cells, frame, coreFrame);
                    if (faces.Count > 0)
                        return faces;
                }
            }
            return new List<Rect>();
        }
    }
}
