/*
 * Declares two people-counting events. The counters event is a plain snapshot: four counts, each
 * paired with an alarm flag, all set by the constructor and readonly afterwards. The alarm event
 * holds one alarm kind and supplies only the specific part of its description, leaving the rest to
 * its base class CameraBuiltInAnalystEvent.
 */
using System;
using System.Runtime.InteropServices;
using Gardalor.RealTimeFrameProviding;
using Mp4Boxes;

namespace Basic.Device.Analysts.PeopleCounting
{
    [EventNotUseInScenarios]
    [Serializable]
    [Guid("B0F9B37C-2045-42F1-BDF8-29CFD8B880A5")]
    [EventRegistration]
    public class CameraBuiltInPeopleCountersUpdatedEvent : RawEvent
    {
        public readonly int EnteredPeopleCount;
        public readonly bool IsEnteredPeopleAlarm;
        public readonly int ExitedPeopleCount;
        public readonly bool IsExitedPeopleAlarm;
        public readonly int CapacityCount;
        public readonly bool IsCapacityAlarm;
        public readonly int TotalPeopleCount;
        public readonly bool IsTotalPeopleAlarm;

        /// <summary>
        /// Arguments arrive as count/flag pairs in the same order as the fields: entered, exited,
        /// capacity, total. Swapping two ints of the same type would still compile.
        /// </summary>
        public CameraBuiltInPeopleCountersUpdatedEvent(int enteredPeopleCount, bool isEnteredPeopleAlarm,
            int exitedPeopleCount, bool isExitedPeopleAlarm, int capacityCount, bool isCapacityAlarm,
            int totalPeopleCount, bool isTotalPeopleAlarm)
        {
            EnteredPeopleCount = enteredPeopleCount;
            IsEnteredPeopleAlarm = isEnteredPeopleAlarm;
            ExitedPeopleCount = exitedPeopleCount;
            IsExitedPeopleAlarm = isExitedPeopleAlarm;
            CapacityCount = capacityCount;
            IsCapacityAlarm = isCapacityAlarm;
            TotalPeopleCount = totalPeopleCount;
            IsTotalPeopleAlarm = isTotalPeopleAlarm;
        }
    }
    
    [Serializable]
    [Guid("BBE8396F-C938-4699-901B-C012F3F62086")]
    [EventRegistration]
    [EventSaveable(EventSaveMode.Save, "CameraPeopleCountingAlarm", EventGenerationFrequency.Rare)]
    [EventTreePath("EventTree.Device", "EventTree.Signals")]
    [EventLocalizedName("Plugins.Cameras.Analysts.Events.CameraPeopleCountingAlarmEvent")]
    [EventIsUsedInHttpApiAttribute]
    public class CameraBuiltInPeopleCountingAlarmEvent : CameraBuiltInAnalystEvent
    {
        [EventFieldIsUsedInHttpApiAttribute]
        [EventEnumDescriptionForIntField(typeof(PeopleCountingAlarmType))]
        [EventFieldLocalizedName("Plugins.Cameras.Analysts.Events.AlarmType")]
        [EventFieldSaveableOrScenariesUsable(0, false, true)]
        public int AlarmType;
        
        /// <summary>
        /// The enum is kept as its int value in a public field that is not readonly. Unlike the
        /// counters, AlarmType can be reassigned after construction.
        /// </summary>
        public CameraBuiltInPeopleCountingAlarmEvent(PeopleCountingAlarmType alarmType)
        {
            AlarmType = (int) alarmType;
        }

        /// <summary>
        /// Casts back to PeopleCountingAlarmType and returns that enum value's localized
        /// description.
        /// </summary>
        protected override string GetLocalizedSpecificDescription()
        {
            return EnumExtensions.GetLocalizedDescription((PeopleCountingAlarmType) AlarmType);
        }
    }
}
