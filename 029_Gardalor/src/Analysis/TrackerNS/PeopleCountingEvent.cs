/*
 * Declares a legacy people-counting event and the enums that tracker alerts use. The event is a
 * RawEvent whose fields carry numbered save/scenario attributes, and its DeltaTime is derived from
 * two of those fields. It and two of the enums are marked obsolete and kept for backward
 * compatibility. The remaining enums give alert kinds, detection subclasses as bit flags, and
 * directions, with most members tied to a resource key through a Description attribute.
 */
namespace Gardalor.Analysis.TrackerNS
{
    using System;
    using System.Runtime.InteropServices;
    using System.Windows;
    using Gardalor.Common;
    using Gardalor.RealTimeFrameProviding;

    /// <summary>
    /// Обработанное состояние оповещения.
    /// </summary>
    [Serializable]
    [SerializationMarker]
    [EventSource("3FD6A594-8795-44F9-B1E1-8D53112E518C")]
    [EventSaveable(EventSaveMode.Special, "PeopleCounting", EventGenerationFrequency.Low)]
    [Guid("2DCFE220-78A3-474B-8AA5-495533F81412")]
    [Obsolete("DON'T USE! PeopleCountingEvent need for backward compatibility!")]
    public class PeopleCountingEvent : RawEvent
    {
        /// <summary>
        /// Идентификатор зоны.
        /// </summary>
        [EventFieldSaveableOrScenariesUsable(0, true)]
        public System.Guid AlertID;

        /// <summary>
        /// Количество.
        /// </summary>
        [EventFieldSaveableOrScenariesUsable(1, false)]
        public long InCount;

        /// <summary>
        /// Количество.
        /// </summary>
        [EventFieldSaveableOrScenariesUsable(2, false)]
        public long OutCount;

        /// <summary>
        /// Временной промежуток с которого ведется подсчет.
        /// </summary>
        [EventFieldSaveableOrScenariesUsable(3, false)]
        public DateTime FirstTime;

        /// <summary>
        /// Временной промежуток по который ведется подсчет.
        /// </summary>
        [EventFieldSaveableOrScenariesUsable(4, false)]
        public DateTime EndTime;

        /// <summary>
        /// Computed as EndTime minus FirstTime on each read, so it is negative when EndTime is
        /// earlier. For example, 10:00 to 10:15 gives 15 minutes.
        /// </summary>
        public TimeSpan DeltaTime { get { return EndTime - FirstTime; } }
    }

    /// <summary>
    /// The numbers 0–4 are what serialized values hold, so renumbering a member changes what stored
    /// data reads back as.
    /// </summary>
    [Serializable]
    [SerializationMarker]
    public enum AlertType
    {
        [System.ComponentModel.Description("Common.Tracker.TrackerUtils.DescriptionLineIntersection")]
        LineIntersection = 0,
        [System.ComponentModel.Description("Common.Tracker.TrackerUtils.DescriptionMovingInZone")]
        MovingInZone = 1,
        [System.ComponentModel.Description("Common.Tracker.TrackerUtils.DescriptionLongTimeZoneMoving")]
        LongTimeZoneMoving = 2,
        [System.ComponentModel.Description("Common.Tracker.TrackerUtils.DescriptionStoppedObject")]
        StoppedObject = 3,
        [System.ComponentModel.Description("Common.Tracker.TrackerUtils.DescriptionPeopleCounting")]
        PeopleCounting = 4
    }

    /// <summary>
    /// Every member except Nothing and All is a distinct power of two, so values combine with |.
    /// For example, Car | Bus = 6.
    /// </summary>
    [Flags]
    public enum DetectionSubClasses
    {
        Nothing = 0,
        [System.ComponentModel.Description("Plugins.Tracking.Cars")]
        Car = 2,
        [System.ComponentModel.Description("Plugins.Tracking.Buses")]
        Bus = 4,
        [System.ComponentModel.Description("Plugins.Tracking.Trucks")]
        Truck = 8,
        [System.ComponentModel.Description("Plugins.Tracking.Trains")]
        Train = 16,
        [System.ComponentModel.Description("Plugins.Tracking.Bikes")]
        Motorbike = 32,
        [System.ComponentModel.Description("Plugins.Tracking.RoadTrains")]
        LargeTruck = 64,
        /// <summary>
        /// All is 2+4+8+16+32+64 = 126, the six vehicle bits only. A test such as (x &amp; All) !=
        /// 0 ignores Person (1) and every bit from 128 up.
        /// </summary>
        All = 126,
        // Subclasses the tracking zones declare beside the vehicle ones (not part of All).
        Person = 1,
        Face = 128,
        Motion = 256,
        Suspicious_Bag = 512,
        Пожар = 1024,
        Дым = 2048
    }

    /// <summary>
    /// Both is 0, so a Direction left at its default means Both.
    /// </summary>
    [Serializable]
    [SerializationMarker]
    public enum Direction
    {
        [System.ComponentModel.Description("Common.Tracker.TrackerUtils.DescriptionBothDirection")]
        Both = 0,
        [System.ComponentModel.Description("Common.Tracker.TrackerUtils.DescriptionDirectionOne")]
        DirectionOne = 1,
        [System.ComponentModel.Description("Common.Tracker.TrackerUtils.DescriptionDirectionSecond")]
        DirectionSecond = 2
    }

    /// <summary>
    /// Kept only so old data still resolves. Its numbers 0–4 must stay as they are.
    /// </summary>
    [Serializable]
    [SerializationMarker]
    [Obsolete("DON'T USE! PeopleCountingReportPeriodDuration need for backward compatibility!")]
    public enum PeopleCountingReportPeriodDuration
    {
        [System.ComponentModel.Description("GUI.Tracker.MainWindowPC.Minute")]
        Minute = 0,
        [System.ComponentModel.Description("GUI.Tracker.MainWindowPC.Hour")]
        Hour = 1,
        [System.ComponentModel.Description("GUI.Tracker.MainWindowPC.Day")]
        Day = 2,
        [System.ComponentModel.Description("GUI.Tracker.MainWindowPC.Week")]
        Week = 3,
        [System.ComponentModel.Description("GUI.Tracker.MainWindowPC.Mounth")]
        Month = 4
    }

    /// <summary>
    /// InOut is 0, so an unset value defaults to InOut.
    /// </summary>
    [Serializable]
    [Obsolete("DON'T USE! PeopleCountingVariant need for backward compatibility!")]
    [SerializationMarker]
    public enum PeopleCountingVariant
    {
        [System.ComponentModel.Description("GUI.Tracker.MainWindowPC.EnteringExiting")]
        InOut = 0,
        [System.ComponentModel.Description("GUI.Tracker.MainWindowPC.Entering")]
        InOnly = 1,
        [System.ComponentModel.Description("GUI.Tracker.MainWindowPC.Exiting")]
        OutOnly = 2
    }
}
