/*
 * Reports a covered camera when most pixels differ noticeably from the reference frame and block
 * analysis sees occlusion. BuildFrame histograms the absolute per-pixel difference into 51 bins
 * and takes the share at or above bin 3. It wraps that share with a ContrastFrame in a
 * WeightedFrame. IsTamperingDetected arms on a strong share plus occlusion, and after the cooldown
 * reports whether a slightly lower share and block change still hold.
 */
using System;
using System.Drawing;
using Capture;
using Tampering.Common;

namespace ImageTampering.Detection
{
    internal class HistogramDetector : TamperDetectorBase
    {
		private DateTime occlusionStartTime;

		private bool occlusionPending;

        public HistogramDetector(TimeSpan holdTime, TamperingSensitivity sensitivity, Tuple<bool, string> dumpOptions) : base(holdTime, sensitivity, dumpOptions)
		{
			occlusionStartTime = DateTime.MinValue;
			occlusionPending = false;
		}

		protected override DetectorFrame BuildFrame(byte[] pixels, FrameData frame, FrameData reference)
		{
			ContrastFrame contrastFrame = new ContrastFrame(LightRegions, DarkRegions, MeanLuma, SpreadLuma);
			byte[] referencePixels = reference.Header.GetPixels();
			int[] histogram = ImageMath.BuildHistogram(ImageMath.AbsoluteDifference(pixels, referencePixels, GetSampleCount()), "Difference", 51, GetSampleCount());
			// Round(2.55) is 3, so bins 3 to 50 count as changed and bins 0 to 2 as unchanged.
			int threshold = Math.Max((int)Math.Round(2.5500000379979610), 1);
			int total = 0;
			for (int index = 0; index < 51; index++)
			{
				total += histogram[index];
			}
			int changedCount = 0;
			for (int index = threshold; index < 51; index++)
			{
				changedCount += histogram[index];
			}
			// With no samples the total is 0, and the float division yields NaN, which fails every
			// later threshold.
			float changedRatio = (float)changedCount / (float)total;
			if (DumpOptions.Item1 && !string.IsNullOrEmpty(DumpOptions.Item2))
			{
				// FrameIndex, advanced by Inspect after each frame, numbers the dump.
				TamperingDebugOutput.SaveCoveredImage(pixels, referencePixels, reference.Mask, histogram, new Size(reference.Header.GetWidth(), reference.Header.GetHeight()), GetSampleCount(), FrameIndex, changedRatio, DumpOptions.Item2);
			}
			return new WeightedFrame(changedRatio, contrastFrame);
		}

		protected override bool IsTamperingDetected(DetectorFrame detectorFrame, DateTime time)
		{
			WeightedFrame weightedFrame = (WeightedFrame)detectorFrame;
			if (weightedFrame == null)
			{
				return false;
			}
			float weight = weightedFrame.Weight();
			ContrastFrame contrastFrame = weightedFrame.Frame();
			RegionStats[] currentRegions = contrastFrame.LightRegions();
			RegionStats[] referenceRegions = contrastFrame.DarkRegions();
			double factor = GetSensitivityFactor(GetSensitivity());
			bool occluded = BlockAnalyzer.DetectOcclusion(currentRegions, referenceRegions, GetSensitivity(), false, 1f);
			bool changed = BlockAnalyzer.DetectChange(currentRegions, referenceRegions, GetSensitivity(), false, 1f);
			// Arming needs a scaled share above 0.75, while the final decision needs only 0.65. At
			// Medium a share of 0.7 cannot arm, but at High 0.7·1.1 = 0.77 can.
			bool strongDifference = weight * factor > 0.75;
			bool lastingDifference = weight * factor > 0.64999997615814209;
			if (strongDifference && occluded && !occlusionPending)
			{
				occlusionPending = true;
				occlusionStartTime = time;
			}
			// Returns false while idle or waiting. After the cooldown one decision is made and the
			// detector disarms.
			if (!occlusionPending || time - occlusionStartTime <= GetRemainingCooldown())
			{
				return false;
			}
			bool result = lastingDifference && changed;
			occlusionPending = false;
			return result;
		}

		protected override TamperingType Result(bool detected)
		{
            return detected ? TamperingType.CoveredCamera : TamperingType.None;
		}

		private static double GetSensitivityFactor(TamperingSensitivity sensitivity)
		{
			switch (sensitivity)
			{
			case TamperingSensitivity.Minimum:
				return 0.8;
			case TamperingSensitivity.Low:
				return 0.9;
			case TamperingSensitivity.Medium:
				return 1.0;
			case TamperingSensitivity.High:
				return 1.1;
			case TamperingSensitivity.Maximum:
				return 1.2;
			default:
				throw new ArgumentException("Unknown tampering detector sensitivity value " + sensitivity);
			}
		}
    }
}
