/*
 * Tracks occupancy of the parking zones attached to one channel and raises events through the
 * supplied generator delegate. The constructor loads the channel's zone settings and each zone's
 * ZoneCounter from the ParkingZoneManager singleton. Each recognized plate is applied to every
 * zone: the count and entry record are updated, a status event is raised, and a capacity event is
 * raised when the zone crosses its limit. One visualization event with all the counts follows.
 * PublishPeriodicUpdate asks the manager to advance each zone's period and publishes the counts of
 * the zones that advanced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoVPRSPlugin;
using AutoVPRSPlugin.Core.Events;
using PlateRecognition.Events;
using PlateRecognition.Settings;

namespace PlateDatabase
{
	internal class ParkingZoneMonitor
	{
		private readonly Gardalor.Action_.GenerateEventDelegate _eventGenerator;
		private readonly Guid _channelId;
		private readonly IReadOnlyList<ParkingZoneSettings> parkingZoneSettings;
		private readonly Dictionary<Guid, ZoneCounter> zonesRuntimeParameters;

		public ParkingZoneMonitor(Gardalor.Action_.GenerateEventDelegate eventGenerator, Guid channelId)
		{
			_eventGenerator = eventGenerator;
			_channelId = channelId;

			parkingZoneSettings = ParkingZoneManager.Instance().GetZonesForChannel(channelId);

			zonesRuntimeParameters = new Dictionary<Guid, ZoneCounter>();
			foreach (var zoneSet in parkingZoneSettings)
			{
				var oldZone = ParkingZoneManager.Instance().GetCounter(zoneSet.ZoneId);
				// Add throws if the channel has two zones with the same ZoneId.
				zonesRuntimeParameters.Add(zoneSet.ZoneId, oldZone);
			}
		}

		public List<Tuple<ParkingZoneStatusUpdatedEvent, ZoneCounter>>
			ProcessPlateRecognized(PlateRecognizedEvent recognizedEvent)
		{
			var plateText = recognizedEvent.PlateText;
			var recognizedEventEventTime = recognizedEvent.EventTime;

			var results = new List<Tuple<ParkingZoneStatusUpdatedEvent, ZoneCounter>>();
			foreach (var zoneSet in parkingZoneSettings)
			{
				// The event's own direction is used unless the zone has more than one channel. In
				// that case the direction is In only when this channel is an in-channel and not an
				// out-channel; every other case, including a channel in neither list, counts as
				// Out.
				var direction = (Directions) recognizedEvent.Direction;
				if (zoneSet.AllChannels.Count > 1)
				{
					direction = zoneSet.InChannels.Contains(_channelId) &&
					            !zoneSet.OutChannels.Contains(_channelId)
						? Directions.In
						: Directions.Out;
				}
				var zoneRuntime = zonesRuntimeParameters[zoneSet.ZoneId];
				var mainEvent = GetMainEvent(zoneRuntime, direction,
					plateText, recognizedEventEventTime, zoneSet.MaxAllowedTimeMinutes, recognizedEvent.IsIdentified);
				UpdateMainEventInfo(mainEvent);

				// The capacity check runs after the count update, so it reflects this plate.
				var limitedEvent = GetCapacityEvent(zoneRuntime, zoneSet);
				UpdateCapacityEvent(limitedEvent);

				results.Add(new Tuple<ParkingZoneStatusUpdatedEvent, ZoneCounter>(mainEvent, zoneRuntime));
			}

			PublishZoneCounts();

			return results;
		}

		public void PublishPeriodicUpdate(DateTime timeElapsed)
		{
			foreach (var zoneSet in parkingZoneSettings)
			{
				AnswerHourElapsed(zoneSet, timeElapsed);
			}
		}

		/// <summary>
		/// Publishes only when TryAdvancePeriod returns true. It then reads the counter from the
		/// manager again and raises a status event with an empty plate, an Unknown direction and
		/// zero duration.
		/// </summary>
		private void AnswerHourElapsed(ParkingZoneSettings zoneSet, DateTime timeElapsed)
		{
			if (ParkingZoneManager.Instance().TryAdvancePeriod(zoneSet, timeElapsed))
			{
				var currentZone = ParkingZoneManager.Instance().GetCounter(zoneSet.ZoneId);
				var mainEvent = new ParkingZoneStatusUpdatedEvent("", zoneSet.ZoneId, Directions.Unknown,
					TimeSpan.Zero, false,
					(int) currentZone.Count(), false, timeElapsed);
				_eventGenerator.Invoke(mainEvent, false);

				var visualizationEvent =
					new ZoneCountUpdatedVisualizationEvent(new List<Tuple<Guid, long>>
					{
						new Tuple<Guid, long>(zoneSet.ZoneId, (int) currentZone.Count())
					});
				_eventGenerator.Invoke(visualizationEvent, false);
			}
		}

		private ParkingZoneStatusUpdatedEvent GetMainEvent(ZoneCounter zoneRuntime, Directions direction,
			string plateText, DateTime recognisedTime, double zoneMaxAllowedTimeMinutes, bool isPlateIdentified)
		{
			var exceeded = false;
			var recognizedOffsetTime = TimeSpan.FromSeconds(0);
			switch (direction)
			{
				case Directions.Out:
					// The count is clamped at zero, so an exit from an empty zone leaves it at 0.
					zoneRuntime.SetCount(Math.Max(zoneRuntime.Count() - 1, 0));

					if (!zoneRuntime.LastIncomingObjects.TryRemove(plateText, out var inDateTime))
					{
						// without an entry record, assume the plate entered at the start of the day
						inDateTime = new DateTime(recognisedTime.Year, recognisedTime.Month, recognisedTime.Day);
						// Example: an exit at 14:30 with no entry record gives an offset of 870
						// minutes, which counts as exceeded if the allowed maximum is less than
						// 870.
						inDateTime = DateTime.SpecifyKind(inDateTime, DateTimeKind.Utc);
					}

					// time spent in the zone and check the allowed MaxTime
					recognizedOffsetTime = recognisedTime - inDateTime;

					// The comparison is strict: a stay of exactly the allowed minutes is not
					// exceeded. For an Unknown direction the count is unchanged and the offset
					// stays zero.
					if (recognizedOffsetTime.TotalMinutes > zoneMaxAllowedTimeMinutes)
					{
						exceeded = true;
					}
					break;
				case Directions.In:
					zoneRuntime.SetCount(zoneRuntime.Count() + 1);
					// If the plate already has an entry record, TryAdd keeps the earlier entry
					// time.
					zoneRuntime.LastIncomingObjects.TryAdd(plateText, recognisedTime);
					break;
			}

			var newStatusEvent = new ParkingZoneStatusUpdatedEvent(
				plateText, zoneRuntime.ZoneId(), direction,
				recognizedOffsetTime, exceeded, (int) zoneRuntime.Count(),
				isPlateIdentified, recognisedTime);

			return newStatusEvent;
		}

		private void UpdateMainEventInfo(ParkingZoneStatusUpdatedEvent mainEvent)
		{
			if (mainEvent != null)
			{
				_eventGenerator.Invoke(mainEvent, false);
			}
		}

		/// <summary>
		/// A MaxCount of 0 turns capacity events off. The enabled flag marks the zone as full, so
		/// an event is raised only on a transition. Example: with MaxCount 10, going from 9 to 10
		/// raises a full event once, going to 11 raises nothing, and dropping back to 9 raises a
		/// not-full event.
		/// </summary>
		private ParkingZoneCapacityEvent GetCapacityEvent(ZoneCounter zoneRuntime, ParkingZoneSettings zoneSet)
		{
			if (zoneSet.MaxCount == 0) return null;

			if (zoneRuntime.Count() >= zoneSet.MaxCount)
			{
				if (zoneRuntime.IsEnabled()) return null;

				zoneRuntime.SetEnabled(true);
				return new ParkingZoneCapacityEvent(zoneSet.ZoneId, zoneSet.ZoneName, true);
			}

			if (!zoneRuntime.IsEnabled()) return null;

			zoneRuntime.SetEnabled(false);
			return new ParkingZoneCapacityEvent(zoneSet.ZoneId, zoneSet.ZoneName, false);
		}

		private void UpdateCapacityEvent(ParkingZoneCapacityEvent limitedEvent)
		{
			if (limitedEvent != null)
			{
				_eventGenerator.Invoke(limitedEvent, false);
			}
		}

		public void PublishZoneCounts()
		{
			var evnt = new ZoneCountUpdatedVisualizationEvent(GetZoneCounts());
			_eventGenerator.Invoke(evnt, false);
		}

		/// <summary>
		/// Returns one zone id and count pair for each zone counter loaded at construction.
		/// </summary>
		public List<Tuple<Guid, long>> GetZoneCounts()
		{
			return zonesRuntimeParameters.Values
				.Select(zd => new Tuple<Guid, long>(zd.ZoneId(), zd.Count()))
				.ToList();
		}
	}
}
