/*
 * Defines the alert event for a shelf zone, carrying the zone's id, name and fullness percent. Its
 * attributes mark it as archived, used in the HTTP API and placed under the analyser event tree,
 * and ShelfFullnessPlugin.Initialize registers the type with the host. GetDescription turns the
 * stored name and percent into one line of localized text.
 */
using System;
using System.Runtime.InteropServices;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Common;
using Localization;
using ShelfFullness.Sdk;

namespace ShelfFullness.Common.Events
{
	[EventTreePath("EventTree.Analysers")]
	[EventLocalizedName("Plugins.ShelfFullness.ShelfAlertEventName")]
	[Serializable]
	[DistributeEventOnArchiveServer(true, false)]
	[EventSource("4DB4D1D7-1F67-440F-9ED2-182C78184105")]
	[EventIsUsedInHttpApiAttribute]
	[EventSaveable(EventSaveMode.Archive, "ShelfAlert", EventGenerationFrequency.Low)]
	[PluginSerializable]
	[Guid("AF4D0D43-6D3A-443A-B4E1-86DFCCF206A7")]
	public sealed class ShelfAlertEvent : RawEvent
	{
		[EventFieldIsUsedInHttpApi]
		[EventFieldLocalizedName("MacroscopSDK.ZoneDefaultName")]
		[EventGuidDescriptionForVideoAnalystZones("4DB4D1D7-1F67-440F-9ED2-182C78184105")]
		[EventFieldSaveableOrScenariesUsable(0, false, true)]
		public readonly Guid ZoneId;

		[EventFieldIsUsedInHttpApi]
		[EventFieldLocalizedName("Plugins.ShelfFullness.ShelfName")]
		[EventFieldSaveableOrScenariesUsable(1, false, true)]
		public readonly string ZoneName;

		[EventFieldSaveableOrScenariesUsable(2, false, true)]
		[EventFieldIsUsedInHttpApi]
		[EventFieldLocalizedName("Plugins.ShelfFullness.Fullness")]
		public readonly int FullnessPercent;

		/// <summary>
		/// Takes eventTime from the caller instead of reading a clock here.
		/// </summary>
		public ShelfAlertEvent(
			Guid zoneId,
			string zoneName,
			int fullnessPercent,
			DateTime eventTime)
		{
			ZoneId = zoneId;
			ZoneName = zoneName;
			FullnessPercent = fullnessPercent;
			EventTime = eventTime;
		}

		public override TextCollection GetDescription(
			IToStringConverter converter)
		{
			// For zone "Aisle 3" at 35 this yields "<shelf name label>: Aisle 3. <fullness label>:
			// 35%", with both labels read from the localized strings.
			return new TextCollection(
				string.Format(
					"{0}: {1}. {2}: {3}%",
					PluginStrings.ShelfFullnessKeys.ShelfName(),
					ZoneName,
					PluginStrings.ShelfFullnessKeys.Fullness(),
					FullnessPercent));
		}
	}
}
