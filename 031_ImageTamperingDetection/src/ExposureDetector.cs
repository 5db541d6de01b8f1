/*
 * Reports a moved camera. BuildFrame measures what fraction of masked pixels became more than 16
 * levels darker or brighter than a background. IsTamperingDetected arms a timer whenever most of
 * the 24 blocks are active, and snapshots reference data when the previous arming was over seven
 * frames earlier. After a quiet cooldown, it fires only if both darker and brighter pixels exceed
 * 10% and the edges disagree with the snapshot.
 */
using System;
using Capture;
using Tampering.Common;

namespace ImageTampering.Detection
{
    internal class ExposureDetector : TamperDetectorBase
    {
		private bool changePending;

		private DateTime changeStartTime;

		private long framesSinceChange;

		private RegionStats[] savedShadowRegions;

		private byte[] savedBackground;

		public ExposureDetector(TimeSpan holdTime, TamperingSensitivity sensitivity, Tuple<bool, string> dumpOptions)
			: base(holdTime, sensitivity, dumpOptions)
		{
			changePending = false;
		}

		protected override DetectorFrame BuildFrame(byte[] pixels, FrameData frame, FrameData reference)
		{
			byte[] referencePixels = reference.Header.GetPixels();
			bool[] mask = ImageMath.GetBlockMask(frame);
			float maskRatio = ImageMath.GetRatioOfTrue(mask);
			// Once a snapshot exists, differences are taken against the saved frame instead of the
			// current background bytes.
			byte[] background = ((savedBackground == null) ? BackgroundBytes : savedBackground);
			int[] difference = ImageMath.Difference(pixels, background, GetSampleCount());
			int maskedCount = 0;
			int darkerCount = 0;
			int brighterCount = 0;
			for (int index = 0; index < GetSampleCount(); index++)
			{
				if (mask[index])
				{
					maskedCount++;
					// A difference of exactly ±16 counts as neither darker nor brighter.
					if (difference[index] < -16)
					{
						darkerCount++;
					}
					else if (difference[index] > 16)
					{
						brighterCount++;
					}
				}
			}
			float darkRatio = 0f;
			if (maskedCount > 0)
			{
				darkRatio = (float)darkerCount / (float)maskedCount;
			}
			float brightRatio = 0f;
			if (maskedCount > 0)
			{
				brightRatio = (float)brighterCount / (float)maskedCount;
			}
			// The arguments are positional: the mask ratio lands in the meanLuma slot, DarkRegions
			// becomes the shadow regions, and the reference pixels become the frame background.
			return new ExposureFrame(darkRatio, brightRatio, maskRatio, LightRegions, DarkRegions, referencePixels);
		}

		protected override bool IsTamperingDetected(DetectorFrame detectorFrame, DateTime time)
		{
			ExposureFrame exposureFrame = (ExposureFrame)detectorFrame;
			if (exposureFrame == null)
			{
				return false;
			}
			bool detected = false;
			int activeBlocks = 0;
			double factor = GetSensitivityFactor(GetSensitivity());
			// Expects at least 24 current regions; fewer throws.
			for (int index = 0; index < 24; index++)
			{
				if (exposureFrame.LightRegions()[index].PositiveRatio() * factor > 0.1f)
				{
					activeBlocks++;
				}
			}
			// Needs 21 of 24 blocks: 21/24 ≈ 0.875 passes, while 20/24 ≈ 0.833 does not.
			bool mostlyActive = (float)activeBlocks / 24f > 0.85f;
			float darkRatio = exposureFrame.DarkRatio();
			float brightRatio = exposureFrame.BrightRatio();
			if (mostlyActive)
			{
				// framesSinceChange starts at zero, so no snapshot is taken on the first eight
				// calls.
				if (framesSinceChange > 7 && exposureFrame.ShadowRegions() != null)
				{
					savedShadowRegions = new RegionStats[exposureFrame.ShadowRegions().Length];
					for (int index = 0; index < exposureFrame.ShadowRegions().Length; index++)
					{
						savedShadowRegions[index] = new RegionStats(exposureFrame.ShadowRegions()[index]);
					}
					savedBackground = new byte[exposureFrame.FrameBackground().Length];
					Array.Copy(exposureFrame.FrameBackground(), savedBackground, exposureFrame.FrameBackground().Length);
				}
				// Every active frame restarts the timer, so the decision waits until the cooldown
				// passes with no active frame.
				changePending = true;
				changeStartTime = time;
				framesSinceChange = 0L;
			}
			if (changePending && time - changeStartTime > GetRemainingCooldown())
			{
				float agreement = 1f;
				// Without a snapshot, agreement stays 1, so detection cannot fire.
				if (savedShadowRegions != null)
				{
					agreement = BlockAnalyzer.MeasureEdgeAgreement(exposureFrame.LightRegions(), savedShadowRegions);
				}
				detected = brightRatio > 0.1f && darkRatio > 0.1f && agreement < 0.2f;
				changePending = false;
			}
			framesSinceChange = framesSinceChange + 1;
			return detected;
		}

		protected override TamperingType Result(bool detected)
		{
            return detected ? TamperingType.MovedCamera : TamperingType.None;
		}

		private static double GetSensitivityFactor(TamperingSensitivity sensitivity)
		{
			switch (sensitivity)
			{
			case TamperingSensitivity.Minimum:
				return 0.9;
			case TamperingSensitivity.Low:
				return 0.95;
			case TamperingSensitivity.Medium:
				return 1.0;
			case TamperingSensitivity.High:
				return 1.05;
			case TamperingSensitivity.Maximum:
				return 1.1;
			default:
				throw new ArgumentException("Unknown tampering detector sensitivity value " + sensitivity);
			}
		}
    }
}
