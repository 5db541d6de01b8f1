/*
 * Reports a lightering tamper when a frame's brightness histogram peaks near the top of its 51
 * bins, that peak holds far more pixels than the background's peak, and block analysis sees
 * occlusion. BuildFrame condenses the pixels into a BrightnessFrame, and IsTamperingDetected runs
 * a state machine over it. A bright occlusion arms the machine and records the time and brightness
 * level. After the base cooldown, one decision is made, and the armed state carries across calls,
 * so frames must arrive in time order.
 */
using System;
using System.Drawing;
using Capture;
using Diagnostics;
using Tampering.Common;

namespace ImageTampering.Detection
{
    internal class BrightnessDetector : TamperDetectorBase
    {
		private DateTime occlusionStartTime;

		private double startBrightnessLevel;

		private bool occlusionPending;

		private int dumpIndex;

		public BrightnessDetector(TimeSpan holdTime, TamperingSensitivity sensitivity, Tuple<bool, string> dumpOptions)
			: base(holdTime, sensitivity, dumpOptions)
		{
			occlusionStartTime = DateTime.MinValue;
			startBrightnessLevel = 0.0;
			occlusionPending = false;
		}

		protected override DetectorFrame BuildFrame(byte[] pixels, FrameData frame, FrameData reference)
		{
			int binCount = 51;
			int[] histogram = ImageMath.BuildHistogram(pixels, "Brightness", 51, GetSampleCount());
			int[] backgroundHistogram = ImageMath.BuildHistogram(BackgroundBytes, "Background", 51, GetSampleCount());
			int peakIndex = ImageMath.FindPeakIndex(histogram, 40, 51);
			int backgroundPeakIndex = ImageMath.FindPeakIndex(backgroundHistogram, 40, 51);
			// The level is the peak bin divided by 51. A peak at bin 47 gives about 0.92, which
			// clears the 0.9 test in IsTamperingDetected.
			float brightnessLevel = (float)peakIndex / (float)binCount;
			float backgroundLevel = (float)backgroundPeakIndex / (float)binCount;
			// This is the share of all samples falling around the peak. With zero samples it is 0
			// instead of a division by zero.
			float peakShare = ((GetSampleCount() > 0) ? (ImageMath.SumNeighbors(histogram, peakIndex, 51) / GetSampleCount()) : 0f);
			float backgroundPeakShare = ((GetSampleCount() > 0) ? (ImageMath.SumNeighbors(backgroundHistogram, backgroundPeakIndex, 51) / GetSampleCount()) : 0f);
			BrightnessFrame brightnessFrame = new BrightnessFrame(brightnessLevel, backgroundLevel, peakShare, backgroundPeakShare, DarkRegions, LightRegions);
			if (!DumpOptions.Item1 || string.IsNullOrEmpty(DumpOptions.Item2))
			{
				return brightnessFrame;
			}
			TamperingDebugOutput.SaveLighteringImage(pixels, BackgroundBytes, frame.Mask, histogram, backgroundHistogram, GetSampleCount(), new Size(frame.Header.GetWidth(), frame.Header.GetHeight()), dumpIndex, peakShare, DumpOptions.Item2);
			dumpIndex++;
			return brightnessFrame;
		}

		protected override bool IsTamperingDetected(DetectorFrame detectorFrame, DateTime time)
		{
			BrightnessFrame brightnessFrame = (BrightnessFrame)detectorFrame;
			if (brightnessFrame == null)
			{
				return false;
			}
			float brightnessLevel = brightnessFrame.BrightnessLevel();
			float peakShare = brightnessFrame.BrightnessSpread();
			float backgroundShare = brightnessFrame.BackgroundSpread();
			RegionStats[] currentRegions = brightnessFrame.LightRegions();
			RegionStats[] referenceRegions = brightnessFrame.DarkRegions();
			bool occluded = BlockAnalyzer.DetectOcclusion(currentRegions, referenceRegions, GetSensitivity(), false, 1f);
			bool changed = BlockAnalyzer.DetectChange(currentRegions, referenceRegions, GetSensitivity(), false, 1f);
			// Floors the background share so the ratio below cannot divide by zero.
			if (backgroundShare < 0.0001)
			{
				backgroundShare = 0.0001f;
			}
			double factor = GetSensitivityFactor(GetSensitivity());
			// Example at Medium (factor 1): a level of 0.92, a peak share of 0.06 and a background
			// share of 0.015 give a ratio of 4 > 3, so the frame counts as bright. At Minimum
			// (factor 0.5) the ratio is 2, so it does not.
			bool isBright = brightnessLevel > 0.9f && peakShare / backgroundShare * factor > 3.0 && peakShare > 0.025f;
			if (DumpOptions.Item1)
			{
				double shareRatio = peakShare / backgroundShare * factor;
				DebugLog.GetInstance()?.Write($"Lt occs, hmaxcurr:{brightnessLevel:F2}>{0.9f:F1}  maxpixtobg:{shareRatio:F2}>{3f:F1}  relmaxpix:{peakShare:F3}>{0.025f:F3}");
			}
			// Stays true while the level is at least 90% of the level recorded at arming and the
			// peak share stays above 0.025.
			bool stillBright = brightnessLevel >= startBrightnessLevel * 0.89999997615814209 && peakShare > 0.025f;
			if ((isBright && occluded) & !occlusionPending)
			{
				occlusionPending = true;
				occlusionStartTime = time;
				startBrightnessLevel = brightnessLevel;
			}
			bool result = occlusionPending && stillBright && changed && time - occlusionStartTime > GetRemainingCooldown();
			// Until the detector is armed and past the cooldown, this returns the value above,
			// which in this branch is always false.
			if (!occlusionPending || time - occlusionStartTime <= GetRemainingCooldown())
			{
				return result;
			}
			// Exactly one decision is made per armed episode, after which the detector is idle and
			// can re-arm.
			result = stillBright && changed;
			occlusionPending = false;
			return result;
		}

		protected override TamperingType Result(bool detected)
		{
            return detected ? TamperingType.Lightering : TamperingType.None;
		}

		/// <summary>
		/// Higher sensitivity enlarges the ratio: Maximum doubles it and Minimum halves it. Unknown
		/// values throw.
		/// </summary>
		private static double GetSensitivityFactor(TamperingSensitivity sensitivity)
		{
			switch (sensitivity)
			{
			case TamperingSensitivity.Minimum:
				return 0.5;
			case TamperingSensitivity.Low:
				return 0.75;
			case TamperingSensitivity.Medium:
				return 1.0;
			case TamperingSensitivity.High:
				return 1.5;
			case TamperingSensitivity.Maximum:
				return 2.0;
			default:
				throw new ArgumentException("Unknown tampering detector sensitivity value " + sensitivity);
			}
		}
    }
}
