/*
 * Shared base for the zone events. It sets the rectangle through the inherited Rect property and
 * stores the zone id, which its attributes mark as a saveable field tied to the plugin's zones.
 */
using Gardalor.RealTimeFrameProviding;
using System;
using System.Windows;
using Archiving2;

namespace ActivityMonitoring.Common
{
	[ReportingAttribute]
	[Serializable]
	public abstract class ActivityMonitoringBaseEvent : RectContainingEvent
	{
		[EventFieldLocalizedName("MacroscopSDK.ZoneDefaultName")]
		[EventFieldSaveableOrScenariesUsable(4, false, true)]
		[EventGuidDescriptionForVideoAnalystZones("C1E048A3-362B-4902-B588-51EA50A4B497")]
		public Guid ZoneId;

		protected ActivityMonitoringBaseEvent(Rect rect, Guid zoneId)
		{
			base.Rect = rect;
			ZoneId = zoneId;
		}
	}
}
