/*
 * Supports the mask detector with per-channel throughput statistics and a region detector.
 * FpsCounter collects per-frame processing times and, once a minute of frame time has passed, logs
 * FPS and timing and raises FpsUpdated. MaskRegionDetector crops the frame to a relative area,
 * runs the face model on the crop and maps results back to frame-relative rectangles, dropping
 * ones that are out of bounds, outside the width range or touching the edges.
 */
using Frame = Gardalor.Common.FrameData;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using DetectionCore;
using FrameCoordinateMapper;
using FrameProcessing;
using HostServices;
using ModuleHost;

namespace FaceMaskDetection
{
    /// <summary>
    /// Not thread-safe; it expects RecordFrame calls from one processing loop in timestamp order.
    /// </summary>
    sealed class FpsCounter
    {
        /// <summary>
        /// Processing times in milliseconds for the current window, cleared at each report.
        /// </summary>
        private readonly List<double> _frameTimes;
        private readonly Guid _channelId;

        /// <summary>
        /// Frames seen since _statStart, including the frame that closes the window.
        /// </summary>
        private int _counter;
        private DateTime _statStart;

        /// <summary>
        /// Public delegate field, so assigning instead of adding would replace existing
        /// subscribers.
        /// </summary>
        public Action<double> FpsUpdated;

        public FpsCounter(Guid channelId, DateTime start)
        {
            _statStart = start;
            _channelId = channelId;
            _counter = 0;
            _frameTimes = new List<double>(400);
        }

        public void RecordFrame(DateTime stamp, double frameTime)
        {
            _frameTimes.Add(frameTime);
            CheckStat(stamp);
        }

        /// <summary>
        /// A window only closes when a frame arrives, so a stalled channel produces no report.
        /// </summary>
        private void CheckStat(DateTime now)
        {
            _counter++;

            // Statistics is gathered every 60s
            double secDuration = (now - _statStart).TotalSeconds;
            if (secDuration < 60)
            {
                return;
            }
            // E.g. 900 frames over 60.5 s gives 14.88 FPS; the window may exceed 60 s since it
            // ends on the first frame at or past it.
            double fps = _counter / secDuration;
            Tuple<double, double, double> times = GetTimeStatistics();

            // The short message is used when no times were recorded, leaving out the timing
            // figures.
            Logger.GetDefault().Info(_frameTimes.Count > 0
                ? $"ChId={_channelId} FPS={fps:F2} AvgTime={times.Item3:F1}ms MinTime={times.Item1:F1}ms MaxTime={times.Item2:F1}ms"
                : $"ChId={_channelId} FPS={fps:F2}");

            // The closing frame's timestamp starts the next window, so no time span is lost
            // between windows.
            _counter = 0;
            _statStart = now;
            _frameTimes.Clear();
            FpsUpdated?.Invoke(fps);
        }

        /// <summary>
        /// Returns min, max and mean in that order; callers read them as Item1, Item2 and Item3.
        /// </summary>
        private Tuple<double, double, double> GetTimeStatistics()
        {
            double min = double.MaxValue;
            double max = double.MinValue;
            double avg = 0;
            foreach (var time in _frameTimes)
            {
                if (time > max)
                {
                    max = time;
                }
                if (time < min)
                {
                    min = time;
                }
                avg += time;
            }
            // With an empty list this divides by zero, giving NaN, and min/max stay at their
            // sentinels.
            avg /= _frameTimes.Count;
            return new Tuple<double, double, double>(min, max, avg);
        }
    }

    sealed class MaskRegionDetector
    {
        private readonly FaceDetectorModel _detCore;
        /// <summary>
        /// Passed straight to the face model as its detection threshold on each call.
        /// </summary>
        private readonly float _minRegionSizeF;

        public MaskRegionDetector(FaceDetectorModel detector, float detectionThreshold)
        {
            _detCore = detector;
            _minRegionSizeF = detectionThreshold;
        }

        /// <summary>
        /// mask, minWidth and maxWidth are all relative to the frame (0..1); the result is relative
        /// too.
        /// </summary>
        public List<Rect> Detect(Frame frame, Rect mask, double minWidth, double maxWidth)
        {
            // Casts truncate, e.g. X=0.25 on a 1921-pixel frame gives 480, not 480.25.
            var maskRect = new Rectangle(
                (int)(mask.X * frame.GetWidth()),
                (int)(mask.Y * frame.GetHeight()),
                (int)(mask.Width * frame.GetWidth()),
                (int)(mask.Height * frame.GetHeight()));
            var cropFrame = FrameCropper.Crop(frame, maskRect);
            IEnumerable<DetectedRegion> regions = _detCore.Detect(cropFrame, _minRegionSizeF);
            return MaskRegionsAsRectangles(frame, maskRect, regions, minWidth, maxWidth);
        }

        /// <summary>
        /// Region positions arrive in crop pixels and are shifted by the crop origin back into
        /// frame pixels.
        /// </summary>
        private static List<Rect> MaskRegionsAsRectangles(Frame frame, Rectangle mask, IEnumerable<DetectedRegion> regions, double minWidth, double maxWidth)
        {
            var convertedRegions = new List<Rect>();
            foreach (var nextRegion in regions)
            {
                int top = (int)(nextRegion.Position.Y + mask.Y);
                int height = (int)nextRegion.Size.Height;
                int left = (int)(nextRegion.Position.X + mask.X);
                int width = (int)nextRegion.Size.Width;
                // Only horizontal bounds are checked; vertical overflow is left to the edge filter
                // below.
                if (left < 0 || left + width > frame.GetWidth())
                {
                    // that means that the -region- is too wide and there must be some 
                    // issues on the detection core side, but for now we don't support this
                    continue;
                }
                var resultRect = new Rectangle(left, top, width, height);
                // E.g. left 580 on a 1920-wide frame becomes X≈0.302.
                var rect = new Rect(
                    (float)resultRect.X / (float)frame.GetWidth(),
                    (float)resultRect.Y / (float)frame.GetHeight(),
                    (float)resultRect.Width / (float)frame.GetWidth(),
                    (float)resultRect.Height / (float)frame.GetHeight());
                // Width bounds are relative, so the same settings hold at any resolution.
                if (rect.Width < minWidth || rect.Width > maxWidth)
                {
                    continue;
                }
                // do not report regions touching the frame edges
                if (rect.Bottom >= 0.98 || rect.Right >= 0.99 || rect.Left <= 0.01 || rect.Top <= 0.01)
                {
                    continue;
                }
                convertedRegions.Add(rect);
            }
            return convertedRegions;
        }
    }
}
