/*
 * Stores one tracked person's frames in order, plus the per-alert states that SafetyGearRuleBase
 * reads and writes back. The constructor seeds the list with a first frame, so it is never empty.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using HardHatDetection.Common;

namespace AlertZoneRules
{
	internal class PersonTrajectory
	{
		private readonly List<FrameDetection> _helpersList;
		private readonly Guid _uniqueId;
		private readonly Dictionary<HardHatDetection.Common.AlertInfo, HardHatDetection.Common.TrajectoryStates.TrajectoryState> _trajectoryStates;

		public PersonTrajectory(Guid trajectoryUniqueId, FrameDetection firstTrajectoryData)
		{
			_helpersList = new List<FrameDetection> {firstTrajectoryData};
			_uniqueId = trajectoryUniqueId;
			_trajectoryStates = new Dictionary<HardHatDetection.Common.AlertInfo, HardHatDetection.Common.TrajectoryStates.TrajectoryState>();
		}

		public Guid UniqueId => _uniqueId;
		public IReadOnlyList<FrameDetection> HelpersList => _helpersList;
		public Dictionary<HardHatDetection.Common.AlertInfo, HardHatDetection.Common.TrajectoryStates.TrajectoryState> TrajectoryStates => _trajectoryStates;

		public void AddItem(FrameDetection item)
		{
			_helpersList.Add(item);
		}

		/// <summary>
		/// Adds a placeholder frame from the tracker's box, with Undefined gear results, null head
		/// info and default color. It still takes a slot in AlertStateTracker's six-frame windows.
		/// </summary>
		public void DoGhostMove(CommonTools.Algorithms.Tracking.TrajectoryNode trajectoryNode)
		{
			var rect = trajectoryNode.ObjRect;
			var node = new FrameDetection(new DetectedObject((float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height, "", 1f), null, HeadDetectionResultType.Undefined, SafetyVestResultType.Undefined, default, trajectoryNode.Time);
			_helpersList.Add(node);
		}
	}
}
