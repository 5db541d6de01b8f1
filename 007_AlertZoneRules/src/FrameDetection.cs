/*
 * Holds one frame's observation of a tracked person: the detected box, head crop, hard hat and
 * vest results, sampled clothes color and frame time.
 */
using System;
using System.Drawing;
using System.Windows;
using CommonTools.Algorithms.Tracking;
using HardHatDetection.Common;

namespace AlertZoneRules
{
	/// <summary>
	/// One per-frame observation of a person, kept in a PersonTrajectory.
	/// </summary>
	internal class FrameDetection : TrackerObjectData
	{
		public FrameDetection(
			DetectedObject data,
			HeadCandidate faceInfo,
			HeadDetectionResultType headDetectionResult,
			SafetyVestResultType safetyVestResult,
			Color clothesColor,
			DateTime dateTime)
		{
			Data = data;
			FaceInfo = faceInfo;
			HeadDetectionResult = headDetectionResult;
			SafetyVestResult = safetyVestResult;
			NegativelyClassifiedClothesColor = clothesColor;
			Time = dateTime;
		}

		public DetectedObject Data { get; }
		public HeadCandidate FaceInfo { get; }
		public HeadDetectionResultType HeadDetectionResult { get; }
		public SafetyVestResultType SafetyVestResult { get; }
		/// <summary>
		/// Color.Empty when clothes-color detection is off; ghost frames store default.
		/// </summary>
		public Color NegativelyClassifiedClothesColor { get; }
		public DateTime Time { get; }

		/// <summary>
		/// Midpoint of the box: a Rect at (10, 20) sized 40 by 60 gives (30, 50).
		/// </summary>
		public System.Windows.Point Center
		{
			get
			{
				var rect = (Rect)Data;
				return new System.Windows.Point(rect.Left + rect.Width / 2, rect.Y + rect.Height / 2);
			}
		}
	}
}
