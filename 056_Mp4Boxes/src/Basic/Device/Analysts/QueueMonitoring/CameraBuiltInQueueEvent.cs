/*
 * Event for a camera's queue-monitoring alarm. It carries an overload level and a queue zone, and
 * the attributes on both fields mark them for saving, scenarios and the HTTP API. The constructor
 * stores the QueueLevelType as its integer value. GetDescription casts that integer back to get
 * localized level text and then appends the zone number.
 */
using System;
using Basic.Device;
using Gardalor.RealTimeFrameProviding;
using EventInfrastructure;
using Mp4Boxes;
using System.Runtime.InteropServices;

namespace Basic.Device.Analysts.QueueMonitoring
{
    [Serializable]
    [Guid("883CBAB2-02F4-4482-A752-A9AFD33181B8")]
    [EventRegistration]
    [EventIsUsedInHttpApi]
    [EventSaveable(EventSaveMode.SaveOmitSimilarForward, "CameraQueue", EventGenerationFrequency.MediumRateEnergetic)]
    [EventLocalizedName("Plugins.Cameras.Analysts.Events.CameraQueueEvent")]
    [EventTreePath(new[] { @"EventTree.Device", "EventTree.Signals" })]
    public class CameraBuiltInQueueEvent : RawEvent
    {
        public CameraBuiltInQueueEvent(QueueLevelType level, int queueZone)
        {
            // The enum is kept as an int, and the EventEnumDescriptionForIntField attribute on the
            // field names QueueLevelType as the type that interprets it.
            this.QueueOverloadLevelType = (int)level;
            this.QueueZone = queueZone;
        }

        [EventFieldSaveableOrScenariesUsable(0, false, true)]
        [EventFieldLocalizedName("Plugins.Cameras.Analysts.Events.QueueLevelType")]
        [EventEnumDescriptionForIntField(typeof(QueueLevelType))]
        [EventFieldIsUsedInHttpApi]
        public readonly int QueueOverloadLevelType;

        [EventFieldSaveableOrScenariesUsable(1, false, true)]
        [EventFieldLocalizedName("Plugins.Cameras.Analysts.Events.QueueNumber")]
        [EventFieldIsUsedInHttpApi]
        public readonly int QueueZone;

        public override Gardalor.Common.TextCollection GetDescription(IToStringConverter converter)
        {
            var cameraAnalystNameText = StringTransformerProvider.Transform("Plugins.Cameras.Analysts.Events.CameraBuiltInAnalyst");
            var localQueueLevel = ((QueueLevelType)this.QueueOverloadLevelType).GetLocalizedDescription();

            // For example, zone 2 produces "<analyst name>. <level text> 2".
            return new Gardalor.Common.TextCollection($"{cameraAnalystNameText}. {localQueueLevel} {this.QueueZone}");
        }


    }
}
