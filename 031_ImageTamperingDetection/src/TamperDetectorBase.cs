/*
 * Drives each tamper detector through a fixed per-frame sequence. Inspect loads the sample count
 * and frame features into protected fields, then calls BuildFrame, then IsTamperingDetected, and
 * maps the outcome through Result. Subclasses read those fields inside BuildFrame, so the fields
 * must be set first.
 */
using System;
using Capture;
using Tampering.Common;

namespace ImageTampering.Detection
{
    internal abstract class TamperDetectorBase
    {
        /// <summary>
        /// Width times height of the current frame, reset on each Inspect.
        /// </summary>
        private int sampleCount;

        protected RegionStats[] LightRegions;

        protected RegionStats[] DarkRegions;

        protected float MeanLuma;

        protected float SpreadLuma;

        protected byte[] BackgroundBytes;

        protected int FrameIndex;

        private readonly TimeSpan holdTime;

        protected readonly Tuple<bool, string> DumpOptions;

        private readonly TamperingSensitivity sensitivity;

        protected int GetSampleCount()
		{
			return sampleCount;
		}

		private void SetSampleCount(int value)
		{
			sampleCount = value;
		}

		protected TamperDetectorBase(TimeSpan holdTime, TamperingSensitivity sensitivity, Tuple<bool, string> dumpOptions)
		{
			this.holdTime = holdTime;
			this.sensitivity = sensitivity;
			DumpOptions = dumpOptions;
		}

		protected TimeSpan GetRemainingCooldown()
		{
			// Returns the hold time minus the subclass delay, floored at zero.
			return TimeSpan.FromSeconds(Math.Max((holdTime - GetHoldDelay()).TotalSeconds, 0.0));
		}

		protected TamperingSensitivity GetSensitivity()
		{
			return sensitivity;
		}

		public TamperingType Inspect(FrameHeader header, FrameData frame, FrameFeatures features)
		{
			SetSampleCount(header.GetHeight() * header.GetWidth());
			LightRegions = features.CurrentCells();
			DarkRegions = features.ReferenceCells();
			MeanLuma = features.Contrast();
			SpreadLuma = features.Sharpness();
			BackgroundBytes = features.Levels;
			DetectorFrame detectorFrame = BuildFrame(features.Pixels, frame, features.Result);
			// IsTamperingDetected runs first and always, so detector state advances even when an
			// average brightness of 0.5 or less vetoes the result.
			bool detected = IsTamperingDetected(detectorFrame, header.GetTimestamp()) && features.AverageBrightness() > 0.5f;
			TamperingType result = Result(detected);
			// Advanced after every frame; HistogramDetector uses it to number dumps.
			FrameIndex = FrameIndex + 1;
			return result;
		}

		protected abstract DetectorFrame BuildFrame(byte[] pixels, FrameData frame, FrameData reference);

		protected abstract bool IsTamperingDetected(DetectorFrame detectorFrame, DateTime time);

		protected abstract TamperingType Result(bool detected);

		protected virtual TimeSpan GetHoldDelay()
		{
			return TimeSpan.Zero;
		}
    }
}
