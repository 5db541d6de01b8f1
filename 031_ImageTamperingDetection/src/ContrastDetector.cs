/*
 * Reports defocusing when the features' contrast and sharpness values lie within about 20% of each
 * other and BlockAnalyzer, called with true and 1.25, sees occlusion. An occlusion arms a timer.
 * Once the cooldown passes, the result is whether the blocks still show change, and the detector
 * disarms.
 */
using System;
using Capture;
using Tampering.Common;

namespace ImageTampering.Detection
{
    internal class ContrastDetector : TamperDetectorBase
    {
		private DateTime occlusionStartTime;

		private bool occlusionPending;

        public ContrastDetector(TimeSpan holdTime, TamperingSensitivity sensitivity, Tuple<bool, string> dumpOptions) : base(holdTime, sensitivity, dumpOptions)
		{
			occlusionStartTime = DateTime.MinValue;
			occlusionPending = false;
		}

		/// <summary>
		/// Shortens the cooldown by one second: a 5 s hold waits 4 s, and any hold under 1 s waits
		/// 0.
		/// </summary>
		protected override TimeSpan GetHoldDelay()
		{
			return TimeSpan.FromSeconds(1.0);
		}

		protected override DetectorFrame BuildFrame(byte[] pixels, FrameData frame, FrameData reference)
		{
			return new ContrastFrame(LightRegions, DarkRegions, MeanLuma, SpreadLuma);
		}

		protected override bool IsTamperingDetected(DetectorFrame detectorFrame, DateTime time)
		{
			ContrastFrame contrastFrame = (ContrastFrame)detectorFrame;
			if (contrastFrame == null)
			{
				return false;
			}
			RegionStats[] currentRegions = contrastFrame.LightRegions();
			RegionStats[] referenceRegions = contrastFrame.DarkRegions();
			bool lowContrast = false;
			if (contrastFrame.MeanLuma() > 50f)
			{
				// Computes the relative difference. A contrast of 100 and a sharpness of 90 give
				// 2·10/190 ≈ 0.11, under 0.2, so contrast counts as low. At a contrast of 50 or
				// below it never does.
				lowContrast = 2f * Math.Abs(contrastFrame.MeanLuma() - contrastFrame.SpreadLuma()) / (contrastFrame.MeanLuma() + contrastFrame.SpreadLuma()) < 0.2f;
			}
			bool occluded = BlockAnalyzer.DetectOcclusion(currentRegions, referenceRegions, GetSensitivity(), true, 1.25f) && lowContrast;
			bool changed = BlockAnalyzer.DetectChange(currentRegions, referenceRegions, GetSensitivity(), true, 1.25f) && lowContrast;
			if (occluded && !occlusionPending)
			{
				occlusionPending = true;
				occlusionStartTime = time;
			}
			// Returns false while idle or waiting, so there is at most one true per armed episode.
			if (!occlusionPending || time - occlusionStartTime <= GetRemainingCooldown())
			{
				return false;
			}
			bool result = changed;
			occlusionPending = false;
			return result;
		}

		protected override TamperingType Result(bool detected)
		{
            return detected ? TamperingType.Defocusing : TamperingType.None;
		}
    }
}
