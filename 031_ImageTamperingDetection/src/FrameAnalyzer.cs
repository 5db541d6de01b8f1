/*
 * Turns one frame plus its motion grid and frame data into the features the detectors inspect.
 * Analyze first sizes the reused buffers, then converts both the frame and the frame data's header
 * to gray. It flattens the motion grid into a boolean map and passes the gray frame through a
 * TemporalSmoother. Finally it builds region statistics twice, once from the current gray image
 * and once from the smoothed one. The same member arrays are refilled on every call and handed to
 * each returned FrameFeatures, so results from one call see the next call's data in those arrays.
 */
using System;
using Capture;
using CommonTools;

namespace ImageTampering.Detection
{
    internal class FrameAnalyzer
    {
        private readonly TemporalSmoother _rollingMotionCollector;
        private bool[] _mapBkg;
        private byte[] _grayBkg;
        private byte[] _grayFrm;
        private bool[] _mask;
        /// <summary>
        /// _pos holds the pixel count the gray background buffer was last allocated for, and _size
        /// the largest grid cell count seen; both start at -1 so the first Resize allocates.
        /// </summary>
        private int _pos = -1;
        private int _size = -1;

        public FrameAnalyzer(TimeSpan interval)
        {
            // The smoother gets twice the given interval, so the 5 seconds passed by
            // TamperingDetector become 10 seconds.
            TimeSpan i = TimeSpan.FromSeconds(interval.TotalSeconds * 2);
            _rollingMotionCollector = new TemporalSmoother(i);
        }

        public FrameFeatures Analyze(FrameHeader frame, MotionGrid motionGrid, FrameData frameData, Tuple<bool, string> debug)
        {
            // Must run before the gray conversions and FillMotionMap, because it creates the
            // buffers they write into.
            Resize(frame.Width, frame.Height, motionGrid.Columns, motionGrid.Rows);
            int width = frame.Width;
            int height = frame.Height;
            ConvertToGray(frame, _grayBkg);
            ConvertToGray(frameData.Header, _grayFrm);
            _mask = ImageMath.GetBlockMask(frameData);
            float bkgMaskRatio = ImageMath.GetRatioOfTrue(_mask);

            FillMotionMap(motionGrid);

            // Wraps the freshly converted background gray buffer with the source frame's size and
            // timestamp so the smoother can take it as a frame.
            var grayFrame = new FrameHeader(frame.Width, frame.Height, _grayBkg, frame.Timestamp, 8, frame.Width);
            FrameData smoothed = _rollingMotionCollector.Smooth(grayFrame);
            byte[] gB = smoothed.Header.GetData();
            // The two BuildBlocks calls differ only in their gray source, current versus smoothed,
            // and share the motion map and frame data mask.
            RegionStats[] bkgPracticalGrad =
                BlockAnalyzer.BuildBlocks(_grayBkg, _mapBkg, frameData.Mask, width, height, out var cnt);
            RegionStats[] frmPracticalGrad =
                BlockAnalyzer.BuildBlocks(gB, _mapBkg, frameData.Mask, width, height, out var cnt2);

            return new FrameFeatures(bkgPracticalGrad, frmPracticalGrad, _mapBkg, _grayBkg, _grayFrm, smoothed, bkgMaskRatio, cnt, cnt2);
        }

        private static void ConvertToGray(FrameHeader frame, byte[] grayOrig)
        {
            int width = frame.Width;
            int height = frame.Height;
            int count = width * height;
            byte[] data = frame.GetData();
            for (int j = 0; j < count; j++)
            {
                // Reads three bytes per pixel with no row padding, passing them to ToGray in
                // reverse order; pixel 2, for example, uses bytes 8, 7 and 6.
                int i = 3 * j;
                grayOrig[j] = (byte)ColorConversion.ToGray(data[i + 2], data[i + 1], data[i], 0);
            }
        }

        private void FillMotionMap(MotionGrid motionGrid)
        {
            int pos = 0;
            for (int row = 0; row < motionGrid.Rows; row++)
            {
                for (int col = 0; col < motionGrid.Columns; col++)
                {
                    // Row-major flattening: a non-zero cell counts as motion, and in a 6-column
                    // grid cell (1, 2) lands at index 8.
                    _mapBkg[pos] = motionGrid.Cells[row, col] != 0;
                    pos++;
                }
            }
        }

        private void Resize(int size1, int size2, int columns, int rows)
        {
            int size = size1 * size2;
            // The pixel buffer is reallocated whenever the frame size changes.
            if (size != _pos)
            {
                _pos = size;
                _grayBkg = new byte[_pos];
            }

            int size3 = columns * rows;

            // The grid buffers only grow, so a smaller grid reuses larger arrays from an earlier
            // call.
            if (size3 > _size)
            {
                _size = size3;
                _mapBkg = new bool[_size];
                _grayFrm = new byte[_size];
            }
        }
    }
}
