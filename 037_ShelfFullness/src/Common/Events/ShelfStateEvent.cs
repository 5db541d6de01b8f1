/*
 * Defines a state event that records a zone's fullness percent by zone id, with no zone name.
 * Unlike ShelfAlertEvent, it is saved with ArchiveImmediately and marked as not used in scenarios.
 * Its field attributes also leave out the third argument, which the alert's fields pass as true.
 */
using System;
using System.Runtime.InteropServices;
using Gardalor.RealTimeFrameProviding;
using ShelfFullness.Sdk;

namespace ShelfFullness.Common.Events
{
	[EventLocalizedName("Plugins.ShelfFullness.ShelfStateEventName")]
	[Serializable]
	[DistributeEventOnArchiveServer(true, false)]
	[EventSource("4DB4D1D7-1F67-440F-9ED2-182C78184105")]
	[EventIsUsedInHttpApiAttribute]
	[EventSaveable(EventSaveMode.ArchiveImmediately, "ShelfState", EventGenerationFrequency.Low)]
	[EventNotUseInScenarios]
	[PluginSerializable]
	[Guid("6C093AB6-FC8A-4FA2-99C8-FBBDD320044B")]
	[EventTreePath("EventTree.Analysers")]
	public sealed class ShelfStateEvent : RawEvent
	{
		[EventFieldIsUsedInHttpApi]
		[EventFieldLocalizedName("MacroscopSDK.ZoneDefaultName")]
		[EventGuidDescriptionForVideoAnalystZones("4DB4D1D7-1F67-440F-9ED2-182C78184105")]
		[EventFieldSaveableOrScenariesUsable(0, false)]
		public readonly Guid ZoneId;

		[EventFieldLocalizedName("Plugins.ShelfFullness.Fullness")]
		[EventFieldIsUsedInHttpApi]
		[EventFieldSaveableOrScenariesUsable(1, false)]
		public readonly int FullnessPercent;

		/// <summary>
		/// As in the alert event, EventTime comes from the caller, so several zones can share one
		/// timestamp.
		/// </summary>
		public ShelfStateEvent(
			Guid zoneId,
			int fullnessPercent,
			DateTime eventTime)
		{
			ZoneId = zoneId;
			FullnessPercent = fullnessPercent;
			EventTime = eventTime;
		}
	}
}
