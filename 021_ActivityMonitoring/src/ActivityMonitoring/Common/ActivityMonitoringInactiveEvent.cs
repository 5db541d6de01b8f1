/*
 * Counterpart of the active event, raised for a zone that has gone inactive, with the same saving,
 * source and reporting attributes. It is also marked for the HTTP API and, unlike the active
 * event, carries no attribute excluding it from scenarios.
 */
using Gardalor.Common;
using Gardalor.RealTimeFrameProviding;
using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace ActivityMonitoring.Common
{
	[EventIsUsedInHttpApi]
	[EventSaveable(EventSaveMode.EventTimestamp, "ActivityMonitoring", EventGenerationFrequency.Onetime)]
	[EventSource("C1E048A3-362B-4902-B588-51EA50A4B497")]
	[Guid("463FB0AF-4273-40A1-BD42-90CE564D847A")]
	[EventLocalizedName("Plugins.ActivityMonitoring.InactiveZoneName")]
	[DistributeEventOnArchiveServer(true, false)]
	[Archiving2.ReportingAttribute]
	[EventTreePath(new string[]
	{
		"EventTree.Analysers",
		"EventTree.ActivityMonitoring"
	})]
	[Serializable]
	public class ActivityMonitoringInactiveEvent : ActivityMonitoringBaseEvent
	{
		public ActivityMonitoringInactiveEvent(Rect rect, Guid zoneId) : base(rect, zoneId)
		{
		}

		public override TextCollection GetDescription(IToStringConverter converter)
		{
			string value;
			// Same lookup as the active event: an unresolved id falls back to the unknown-zone
			// text before it is formatted after the inactive-zone caption.
			if (!converter.TryConvertToVideoAnalystZoneNameWithPredifiendChannelId(ZoneId, out value))
			{
				value = SdkResources.FallbackTexts.UnknownZoneName();
			}
			return new TextCollection(string.Format("{0}: \"{1}\"", SdkResources.Texts.PluginTexts.InactiveZoneName(), value));
		}
	}
}
