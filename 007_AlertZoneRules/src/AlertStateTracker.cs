/*
 * Turns a person trajectory's recent per-frame gear results into an alarm state for one alert
 * configuration. The constructor converts the alert's clothes colors to HSV once, and MoveNext is
 * called per evaluation with the previous state or null. For hard hat, vest and clothes color it
 * checks whether the last frames end in a run of violations. A 0/1 counter per gear type latches
 * on an alarm and unlatches when the run ends, so each violation episode raises at most one alarm.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using HardHatDetection.Common;
using HardHatDetection.Common.TrajectoryStates;

namespace AlertZoneRules
{
	internal sealed class AlertStateTracker
	{
		private readonly bool _detectHardHats;
		private readonly bool _detectSafetyVests;
		private readonly bool _detectClothesColor;
		/// <summary>
		/// HSV forms of the configured clothes colors, matched against each frame's color in
		/// ClothesColorPresentInLastFrames.
		/// </summary>
		private readonly List<Tuple<double, double, double>> _hsvColors;

		public AlertStateTracker(AlertInfo info)
		{
			_detectHardHats = info.DetectHardHats;
			_detectSafetyVests = info.DetectSafetyVests;
			_detectClothesColor = info.DetectClothesColor;
			
			_hsvColors = new List<Tuple<double, double, double>>();
			double h = 0, s = 0, v = 0;
			foreach (var clothesColor in info.ClothesColors)
			{
				ColorSpace.RgbToHsv(clothesColor.R, clothesColor.G, clothesColor.B, ref h, ref s, ref v);
				_hsvColors.Add(new Tuple<double, double, double>(h, s, v));
			}
		}

		public SafetyGearTrajectoryState MoveNext(SafetyGearTrajectoryState currentState, PersonTrajectory helpers, bool current)
		{
			// The newest frame's box is used; the list is never empty because PersonTrajectory is
			// created with a first item.
			var contourRect = (Rect)helpers.HelpersList.Last().Data;
			var nextState = currentState ?? SafetyGearTrajectoryState.GetDefaultState(contourRect);

			bool hardHatAlarmCondition = false;
			bool vestAlarmCondition = false;
			bool clothesColorAlarmCondition = false;

			var headDetectionAlarmFrameCount = nextState.HeadDetectionAlarmFrameCount;
			var safetyVestAlarmFrameCount = nextState.SafetyVestAlarmFrameCount;
			var clothesColorAlarmFrameCount = nextState.ClothesColorAlarmFrameCount;

			var headDetectionResult = nextState.HeadDetectionResult;
			var safetyvestResult = nextState.SafetyVestResult;
			var clothesColorResult = nextState.ClothesColorResult;

			var hardHatPresentInLastFrames = HardHatPresentInLastFrames(helpers);
			// Latch only from 0. The alarm flag takes current, and only a true current sets the
			// counter and the violation result; with current false the check repeats on the next
			// call.
			if (headDetectionAlarmFrameCount == 0 && hardHatPresentInLastFrames && _detectHardHats)
			{
				hardHatAlarmCondition = current;
				if (hardHatAlarmCondition)
				{
					headDetectionAlarmFrameCount = 1;
					headDetectionResult = HeadDetectionResultType.HumanWithoutHardHat;
				}
			}

			// Unlatch and restore the compliant result once the run is gone; a latch set just
			// above stays, since its run was present.
			if (headDetectionAlarmFrameCount == 1 && !hardHatPresentInLastFrames)
			{
				headDetectionAlarmFrameCount = 0;
				headDetectionResult = HeadDetectionResultType.HumanInHardHat;
			}

			bool safetyVestPresentInLastFrames = SafetyVestPresentInLastFrames(helpers);
			if (safetyVestAlarmFrameCount == 0 && safetyVestPresentInLastFrames && _detectSafetyVests)
			{
				vestAlarmCondition = current;
				if (vestAlarmCondition)
				{
					safetyVestAlarmFrameCount = 1;
					safetyvestResult = SafetyVestResultType.WithoutVest;
				}
			}

			if (safetyVestAlarmFrameCount == 1 && !safetyVestPresentInLastFrames)
			{
				safetyVestAlarmFrameCount = 0;
				safetyvestResult = SafetyVestResultType.WithVest;
			}

			var clothesColorPresentInLastFrames = ClothesColorPresentInLastFrames(helpers);
			if (clothesColorAlarmFrameCount == 0 && clothesColorPresentInLastFrames && _detectClothesColor)
			{
				clothesColorAlarmCondition = current;
				if (clothesColorAlarmCondition)
				{
					clothesColorAlarmFrameCount = 1;
					clothesColorResult = ClothesColorResultType.NoMatchColor;
				}
			}

			if (clothesColorAlarmFrameCount == 1 && !clothesColorPresentInLastFrames)
			{
				clothesColorAlarmFrameCount = 0;
				clothesColorResult = ClothesColorResultType.MatchColor;
			}

			// Alarm is true only on a call that newly latched some gear type; the combined count
			// is the largest of the three counters.
			var alarm = clothesColorAlarmCondition || vestAlarmCondition || hardHatAlarmCondition;
			return new SafetyGearTrajectoryState(
				headDetectionResult,
				safetyvestResult,
				clothesColorResult,
				contourRect,
				alarm,
				Math.Max(headDetectionAlarmFrameCount, Math.Max(safetyVestAlarmFrameCount, clothesColorAlarmFrameCount)),
				hardHatAlarmCondition,
				vestAlarmCondition,
				clothesColorAlarmCondition,
				headDetectionAlarmFrameCount,
				safetyVestAlarmFrameCount,
				clothesColorAlarmFrameCount);
		}

		/// <summary>
		/// True when the last up to six frames end in at least four HumanWithoutHardHat results not
		/// broken by HumanInHardHat; Undefined or HumanNoHead neither count nor reset. Example:
		/// InHardHat, WithoutHardHat, Undefined, WithoutHardHat, WithoutHardHat, WithoutHardHat
		/// gives 4, so true; fewer than four frames gives false.
		/// </summary>
		private static bool HardHatPresentInLastFrames(PersonTrajectory trajectory)
		{
			if (trajectory.HelpersList.Count < 4)
			{
				return false;
			}

			int succeedSequence = 0;
			foreach (var detectionResult in trajectory.HelpersList.Skip(Math.Max(0, trajectory.HelpersList.Count - 6)).Select(item => item.HeadDetectionResult))
			{
				switch (detectionResult)
				{
					case HeadDetectionResultType.HumanInHardHat:
						succeedSequence = 0;
						break;
					case HeadDetectionResultType.HumanWithoutHardHat:
						succeedSequence++;
						break;
				}
			}

			return succeedSequence >= 4;
		}

		/// <summary>
		/// Same run rule, counting WithoutVest and resetting on WithVest.
		/// </summary>
		private static bool SafetyVestPresentInLastFrames(PersonTrajectory trajectory)
		{
			if (trajectory.HelpersList.Count < 4)
			{
				return false;
			}

			int succeedSequence = 0;
			foreach (var detectionResult in trajectory.HelpersList.Skip(Math.Max(0, trajectory.HelpersList.Count - 6)).Select(item => item.SafetyVestResult))
			{
				switch (detectionResult)
				{
					case SafetyVestResultType.WithVest:
						succeedSequence = 0;
						break;
					case SafetyVestResultType.WithoutVest:
						succeedSequence++;
						break;
				}
			}

			return succeedSequence >= 4;
		}

		/// <summary>
		/// A frame matches when its color is within HSV distance 0.25 of any configured color. A
		/// match resets the run, a non-match extends it, and four trailing non-matches give true.
		/// With no configured colors nothing matches, so any trajectory of four or more frames
		/// gives true.
		/// </summary>
		private bool ClothesColorPresentInLastFrames(PersonTrajectory trajectory)
		{
			if (trajectory.HelpersList.Count < 4)
			{
				return false;
			}

			int succeedSequence = 0;
			double currentH = 0, currentS = 0, currentV = 0;
			foreach (var item in trajectory.HelpersList.Skip(Math.Max(0, trajectory.HelpersList.Count - 6)))
			{
				var match = false;
				foreach (var hsvColor in _hsvColors)
				{
					var clothesColor = item.NegativelyClassifiedClothesColor;
					ColorSpace.RgbToHsv(clothesColor.R, clothesColor.G, clothesColor.B, ref currentH, ref currentS, ref currentV);
					match = ColorSpace.CalculateHsvDistance(hsvColor.Item1, hsvColor.Item2, hsvColor.Item3, currentH, currentS, currentV) < 0.25 || match;
				}

				succeedSequence = match
					? 0
					: succeedSequence + 1;
			}

			return succeedSequence >= 4;
		}
	}
}
