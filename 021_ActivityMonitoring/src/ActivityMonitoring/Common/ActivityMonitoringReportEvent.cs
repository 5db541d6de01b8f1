/*
 * Raw report event that pairs a zone id with its activity level. It is saved in EventOnly mode
 * under its own ActivityMonitoringProcess group and is kept out of scenarios.
 */
using Gardalor.RealTimeFrameProviding;
using System;
using System.Runtime.InteropServices;
using Archiving2;

namespace ActivityMonitoring.Common
{
	[EventSaveable(EventSaveMode.EventOnly, "ActivityMonitoringProcess", EventGenerationFrequency.Onetime)]
	[EventSource("C1E048A3-362B-4902-B588-51EA50A4B497")]
	[DistributeEventOnArchiveServer(true, false)]
	[Guid("CB23D00F-BE8F-49A4-A7A2-D9C2651515E3")]
	[ReportingAttribute]
	[EventNotUseInScenarios]
	[Serializable]
	public class ActivityMonitoringReportEvent : RawEvent
	{
		[EventFieldSaveableOrScenariesUsable(0, false)]
		public Guid ZoneId;

		[EventFieldSaveableOrScenariesUsable(1, false)]
		public int ZoneActivity;

		public ActivityMonitoringReportEvent(Guid zoneId, Activity zoneActivity)
		{
			ZoneId = zoneId;
			// The Activity enum is stored as its integer value, so readers have to cast it back to
			// Activity.
			ZoneActivity = (int)zoneActivity;
		}
	}
}
