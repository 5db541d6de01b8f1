/*
 * Base for rules that turn a trajectory into alert events for one AlertInfo. Each rule owns its
 * own AlertStateTracker, and subclasses implement EvaluateEvents and call CreateEvent. CreateEvent
 * advances the tracker from the trajectory's stored state for this alert, writes the new state
 * back and emits events.
 */
using System.Collections.Generic;
using System.Windows;
using Gardalor.RealTimeFrameProviding;
using HardHatDetection.Common;

namespace AlertZoneRules
{
	internal abstract class SafetyGearRuleBase
	{
		private readonly AlertStateTracker _alertStateMachine;
		private readonly AlertInfo _alertInfo;

		protected SafetyGearRuleBase(AlertInfo info)
		{
			_alertStateMachine = new AlertStateTracker(info);
			_alertInfo = info;
		}

		protected AlertInfo AlertInfo => _alertInfo;

		public abstract IReadOnlyList<RawEvent> EvaluateEvents(PersonTrajectory trajectory, System.DateTime timestamp);

		protected IEnumerable<RawEvent> CreateEvent(Rect rect, PersonTrajectory trajectory, System.DateTime dateTime, bool current)
		{
			HardHatDetection.Common.TrajectoryStates.SafetyGearTrajectoryState alertState;

			// With no stored state for this alert, null makes the tracker start from its default
			// state.
			if (trajectory.TrajectoryStates.ContainsKey(AlertInfo))
			{
				var state = (HardHatDetection.Common.TrajectoryStates.SafetyGearTrajectoryState)trajectory.TrajectoryStates[AlertInfo];
				alertState = _alertStateMachine.MoveNext(state, trajectory, current);
			}
			else
			{
				alertState = _alertStateMachine.MoveNext(null, trajectory, current);
			}

			// Stored before any return so the next evaluation continues from this state.
			trajectory.TrajectoryStates[AlertInfo] = alertState;

			if (!alertState.Alarm)
			{
				return new List<RawEvent>();
			}

			var result = new List<RawEvent>();
			// One event per gear type that this alert enables and whose alarm fired, so one call
			// can yield up to three events.
			if (AlertInfo.DetectHardHats && alertState.IsHeadDetectionAlarm)
			{
				result.Add(new HardHatDetection.Common.Events.HardHatDetectionAlertEvent(rect, AlertInfo.AlertZone.ZoneId, AlertInfo.AlertZone.Type, ViolationType.NoHardHat) {EventTime = dateTime});
			}

			if (AlertInfo.DetectSafetyVests && alertState.IsSafetyVestAlarm)
			{
				result.Add(new HardHatDetection.Common.Events.HardHatDetectionAlertEvent(rect, AlertInfo.AlertZone.ZoneId, AlertInfo.AlertZone.Type, ViolationType.NoSafetyVest) {EventTime = dateTime});
			}

			if (AlertInfo.DetectClothesColor && alertState.IsClothesColorAlarm)
			{
				result.Add(new HardHatDetection.Common.Events.HardHatDetectionAlertEvent(rect, AlertInfo.AlertZone.ZoneId, AlertInfo.AlertZone.Type, ViolationType.UniformColorMismatch) {EventTime = dateTime});
			}

			return result;
		}
	}
}
