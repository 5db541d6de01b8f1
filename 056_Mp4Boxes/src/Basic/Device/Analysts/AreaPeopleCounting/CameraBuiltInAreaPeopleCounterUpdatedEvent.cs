/*
 * Carries one area's number, people count, alarm flag and normalized polygon as read-only values.
 * It is marked not for scenarios and, unlike the detection events here, has no EventSaveable
 * attribute or description override.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using Gardalor.RealTimeFrameProviding;

#endregion

namespace Basic.Device.Analysts.AreaPeopleCounting
{
	[Serializable]
	[Guid("ECAE5AD3-AFBC-4363-8ADF-740E4DE6A281")]
	[ArchiveReadContext.EventRegistration]
	[EventNotUseInScenarios]
	public class CameraBuiltInAreaPeopleCounterUpdatedEvent : RawEvent
	{
		public CameraBuiltInAreaPeopleCounterUpdatedEvent(
			int areaId, int areaPeopleCount, bool isAreaAlarm, List<PointF> areaNormalizedPoints)
		{
			AreaId = areaId;
			AreaPeopleCount = areaPeopleCount;
			IsAreaAlarm = isAreaAlarm;
			// The list reference is stored as given, not copied, so later changes made by the
			// caller show through this property.
			AreaNormalizedPoints = areaNormalizedPoints;
		}

		public int AreaId { get; }
		public int AreaPeopleCount { get; }

		public bool IsAreaAlarm { get; }

		public List<PointF> AreaNormalizedPoints { get; }
	}
}
