/*
 * Tells the report scheduler that this report can be produced only as an Xlsx file, by returning a
 * one-element array.
 */
using Gardalor.ScheduledReports;
using System.Collections.Generic;

namespace ActivityReporting
{
	public class ActivityMonitoringReportCapability : IScheduledReportCapability
	{
		public IEnumerable<ScheduledReportType> AvailableReportTypes
		{
			get
			{
				ScheduledReportType[] array = new ScheduledReportType[1];
				ScheduledReportType scheduledReportType = ScheduledReportType.Xlsx;
				array[0] = scheduledReportType;
				return array;
			}
		}
	}
}
