/*
 * Turns one grayscale frame into a histogram of motion along a line given by two points.
 * TrackFrame reconfigures the optical flow stage when the frame state changes and wraps the frame
 * in a pooled buffer. Unless the frame is mirrored, it rotates and crops the image around the
 * line. It then feeds the image to the flow stage. Once that stage reports Ready, it samples the
 * flow field into GetCachedLimit() bins; until then the returned array stays all zeros.
 */
using System;
using System.Drawing;
using Analysis.Bricks;

namespace HeatmapTracking
{
    class OpticalFlowTracker
    {
        private readonly CellLayout _cellLayout;
        private FrameState _lastState;
        private readonly RotateCropBrick _rotateCropBrick;
        private FlowTrackerSettings _flowSettings;
        private OpticalFlowBrick _opticalFlowBrick;
        private readonly FlowHistogramBrick _histogramBrick;
        private FrameBufferPool _bufferPool;

        public OpticalFlowTracker(CellLayout cellLayout)
        {
            _cellLayout = cellLayout;
            var cropSettings = new RotateCropSettings { Border = 0 };
            _rotateCropBrick = new RotateCropBrick();
            _rotateCropBrick.Configure(cropSettings);
            _histogramBrick = new FlowHistogramBrick();
            _histogramBrick.Configure(default(FlowHistogramSettings));
        }

        private void ApplySettings(FrameState state)
        {
            _flowSettings = SensitivityMapper.GetSensitivityParameters(state.GetSensitivity());
            if (_opticalFlowBrick == null)
                _opticalFlowBrick = new OpticalFlowBrick();
            _opticalFlowBrick.Configure(_flowSettings);
        }

        public double[] TrackFrame(FrameState state, AnalysisContext frame)
        {
            var rv = new double[state.GetCachedLimit()];
            // The flow stage is created lazily and is reconfigured only when the state differs
            // from the last one applied.
            if (!state.IsEqualTo(_lastState))
            {
                ApplySettings(state);
                _lastState = state;
            }

            // The pool is sized once from the first frame's stride times height and is not rebuilt
            // for later frames.
            int bufferSize = frame.GetStride() * frame.GetHeight();
            if (_bufferPool == null)
                _bufferPool = FrameBufferPoolFactory.Create(bufferSize * 3, bufferSize);

            using (FrameBuffer buffer = _bufferPool.Rent(frame.GetData()))
            using (VideoFrame grayFrame = new GrayFrame(frame.GetTimestamp(), new Size(frame.GetWidth(), frame.GetHeight()), frame.GetStride(), frame.GetPixelFormat(), buffer))
            using (FrameLock frameLock = grayFrame.Lock())
            {
                var image = new GrayImage(frameLock.GetPointer(), frame.GetWidth(), frame.GetHeight(), frame.GetStride(), (ulong)frame.GetTimestamp().Ticks);
                var p1 = new FloatPoint { X = (float)state.GetFirstPoint().X, Y = (float)state.GetFirstPoint().Y };
                var p2 = new FloatPoint { X = (float)state.GetSecondPoint().X, Y = (float)state.GetSecondPoint().Y };
                RotateCropOutput cropped = null;

                // Unless mirrored, the image is cropped to a box aligned with the line, and p1 and
                // p2 are rewritten to cross that box horizontally. Mirrored frames use the whole
                // image with the original points.
                if (!state.GetMirrored())
                {
                    RotateCropInput cropInput = CreateCropInput(image, state, ref p1, ref p2);
                    cropped = (RotateCropOutput)_rotateCropBrick.Process(cropInput);
                    image = cropped.GetImage();
                }

                _opticalFlowBrick.Update(new OpticalFlowInput(image));
                if (_opticalFlowBrick.GetState() == UpdateState.Ready)
                {
                    var histogramInput = new FlowHistogramInput((FlowField)_opticalFlowBrick.GetResult(), p1, p2, state.GetCachedLimit());
                    var histogram = (FlowHistogram)_histogramBrick.Process(histogramInput);
                    // Values are copied out before the histogram is released back to its stage,
                    // and magnitudes under 0.5 become 0.
                    for (int i = 0; i < histogram.GetLength(); i++)
                    {
                        rv[i] = histogram.GetValue(i);
                        if (Math.Abs(rv[i]) < 0.5)
                            rv[i] = 0;
                    }
                    _histogramBrick.Release(histogram);
                }

                // The crop output exists only in the unmirrored case and is released only after
                // the flow stage has used its image.
                if (!state.GetMirrored())
                    _rotateCropBrick.Release(cropped);
            }

            return rv;
        }

        /// <summary>
        /// Converts both points to pixels, then builds a crop rotated by the line angle. The crop
        /// is as long as the line and twice as tall as GetFrameSize scaled by the image size and
        /// projected across the line. For example, a horizontal line (angle 0) with a frame size
        /// height of 0.1 on a 120-pixel image gives height 12 and a 24-pixel crop. Afterwards p1
        /// and p2 are (0, 0.5) and (1, 0.5) in crop coordinates.
        /// </summary>
        private RotateCropInput CreateCropInput(GrayImage image, FrameState state, ref FloatPoint p1, ref FloatPoint p2)
        {
            ShortPoint start = PointConverter.Denormalize(p1, image.GetWidth(), image.GetHeight());
            ShortPoint end = PointConverter.Denormalize(p2, image.GetWidth(), image.GetHeight());
            double angle = Math.Atan2(end.Y - start.Y, end.X - start.X);
            double degrees = GeometryHelpers.RadiansToDegrees(angle);
            System.Windows.Size frameSize = state.GetFrameSize();
            double height = Math.Abs(Math.Sin(angle) * frameSize.Width * image.GetWidth())
                            + Math.Abs(Math.Cos(angle) * frameSize.Height * image.GetHeight());
            double length = GeometryHelpers.ShortPointDistance(start, end);
            var cropSize = new ShortSize { Width = (short)Math.Floor(length), Height = (short)Math.Floor(height * 2) };
            ShortPoint center = GeometryHelpers.ShortMidpoint(start, end);
            p1.X = 0f;
            p1.Y = 0.5f;
            p2.X = 1f;
            p2.Y = 0.5f;
            return new RotateCropInput(image, center, cropSize, degrees);
        }
    }
}
