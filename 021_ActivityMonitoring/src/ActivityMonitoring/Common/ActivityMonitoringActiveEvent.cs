/*
 * Defines the event raised when a monitoring zone becomes active. It carries the zone rectangle
 * and id held by the shared base event. Its attributes mark it for saving, archive distribution
 * and reporting, and GetDescription turns the zone id into a readable line of text.
 */
using Gardalor.Common;
using Gardalor.RealTimeFrameProviding;
using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace ActivityMonitoring.Common
{
	[EventSaveable(EventSaveMode.EventTimestamp, "ActivityMonitoring", EventGenerationFrequency.Onetime)]
	[EventSource("C1E048A3-362B-4902-B588-51EA50A4B497")]
	[EventLocalizedName("Plugins.ActivityMonitoring.ActiveZoneName")]
	[DistributeEventOnArchiveServer(true, false)]
	[Guid("74B6545A-08C7-4175-BDE0-917B54133BCF")]
	[Archiving2.ReportingAttribute]
	[EventNotUseInScenarios]
	[EventTreePath(new string[]
	{
		"EventTree.Analysers",
		"EventTree.ActivityMonitoring"
	})]
	[Serializable]
	public class ActivityMonitoringActiveEvent : ActivityMonitoringBaseEvent
	{
		public ActivityMonitoringActiveEvent(Rect rect, Guid zoneId) : base(rect, zoneId)
		{
		}

		public override TextCollection GetDescription(IToStringConverter converter)
		{
			string value;
			// The converter maps the zone id to its configured name. When it cannot, the generic
			// unknown-zone text is used instead, so the line always has the form caption, colon,
			// quoted name.
			if (!converter.TryConvertToVideoAnalystZoneNameWithPredifiendChannelId(ZoneId, out value))
			{
				value = SdkResources.FallbackTexts.UnknownZoneName();
			}
			return new TextCollection(string.Format("{0}: \"{1}\"", SdkResources.Texts.PluginTexts.ActiveZoneName(), value));
		}
	}
}
