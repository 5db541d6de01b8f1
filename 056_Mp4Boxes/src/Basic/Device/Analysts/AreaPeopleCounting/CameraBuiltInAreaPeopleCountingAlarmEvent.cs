/*
 * Defines the area people counting alarm event. The constructor records an area number and an
 * alarm kind. The specific description joins the localized alarm kind with that number. The kind
 * is kept in an int field that carries the enum type for its description, with attribute index 0
 * on AlarmType and 1 on AreaId.
 */
using System;
using System.Runtime.InteropServices;
using Mp4Boxes;
using CameraBuiltInAreaPeopleCountingAlarmEvent = Basic.Device.Analysts.AreaPeopleCounting.CameraBuiltInAreaPeopleCountingAlarmEvent;
using Gardalor.RealTimeFrameProviding;

namespace Basic.Device.Analysts.AreaPeopleCounting
{
	[EventTreePath(new[] {"EventTree.Device", "EventTree.Signals"})]
	[EventIsUsedInHttpApiAttribute]
	[EventLocalizedName("Plugins.Cameras.Analysts.Events.AreaPeopleCountingAlarmEvent")]
	[ArchiveReadContext.EventRegistration]
	[Serializable]
	[Guid("59024F01-B189-4BF2-AE01-1EFE7734ED9F")]
	[EventSaveable(EventSaveMode.AndFireEvent, "AreaPeopleCountingAlarm", EventGenerationFrequency.OncePerStarting)]
	public class CameraBuiltInAreaPeopleCountingAlarmEvent : CameraBuiltInAnalystEvent
	{
		public CameraBuiltInAreaPeopleCountingAlarmEvent(int areaId, AreaPeopleCountingAlarmType alarmType)
		{
			AreaId = areaId;
			// The enum is stored as its underlying int. GetLocalizedSpecificDescription casts it
			// back.
			AlarmType = (int)alarmType;
		}

		[EventEnumDescriptionForIntField(typeof (AreaPeopleCountingAlarmType))]
		[EventFieldLocalizedName("Plugins.Cameras.Analysts.Events.AlarmType")]
		[EventFieldSaveableOrScenariesUsable(0, false, true)]
		[EventFieldIsUsedInHttpApiAttribute]
		public int AlarmType;

		[EventFieldLocalizedName("Plugins.Cameras.Analysts.Events.AreaId")]
		[EventFieldIsUsedInHttpApiAttribute]
		[EventFieldSaveableOrScenariesUsable(1, false, true)]
		public int AreaId;


		protected override string GetLocalizedSpecificDescription()
		{
			// The cast back does not check that the int names a defined member. The result is the
			// alarm text, a space and the area number, so area 3 ends in " 3".
			var alarmTypeLocalized = ((AreaPeopleCountingAlarmType) AlarmType).GetLocalizedDescription();
			return $"{alarmTypeLocalized} {AreaId}";
		}
	}
}
