/*
 * Tracking alarm event derived from the intrusion detection event, which receives the normalized
 * area points through the base constructor. It adds the event type, object type and subtype as
 * ints holding enum values, plus a source name. These four fields use saveable indexes 2 to 5 and
 * are marked for scenarios and the HTTP API. ObjectId is stored without any event attributes.
 * GetDescription builds one sentence from localized labels and enum descriptions, and it leaves
 * out the subtype part when the subtype is zero.
 */
using System;
using Basic.Device;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using Gardalor.RealTimeFrameProviding;
using Basic.Device.Analysts.AreaMonitoring;
using EventInfrastructure;
using Mp4Boxes;

namespace Basic.Device.Analysts.TrackingMetadata
{
    [Serializable]
    [Guid("A772CD49-19CA-4BAA-A73D-A93535BE5ECE")]
    [EventRegistration]
    [EventIsUsedInHttpApi]
    [EventSaveable(EventSaveMode.SaveOmitSimilarForward, "TrackingAlarm", EventGenerationFrequency.MediumRateEnergetic)]
    [EventTreePath(new[] { @"EventTree.Device", "EventTree.Signals" })]
    [EventLocalizedName("Plugins.Cameras.Analysts.Events.TrackingAlarmEvent")]
    public class CameraBuiltInTrackingAlarmEvent : CameraBuiltInIntrusionDetectionEvent
    {
        public CameraBuiltInTrackingAlarmEvent(
            int objectId,
            TrackingEventType eventType,
            TrackingObjectType objectType,
            TrackingObjectSubType objectSubType,
            string sourceName,
            List<PointF> areaNormalizedPoints) : base(areaNormalizedPoints)
        {
            // Each enum is stored as its integer value. Each field's
            // EventEnumDescriptionForIntField attribute names the enum used to read it back.
            EventType = (int)eventType;
            ObjectType = (int)objectType;
            ObjectSubType = (int)objectSubType;

            ObjectId = objectId;
            SourceName = sourceName;
        }

        [EventFieldSaveableOrScenariesUsable(2, false, true)]
        [EventFieldLocalizedName("Plugins.Cameras.Analysts.Events.EventType")]
        [EventEnumDescriptionForIntField(typeof(TrackingEventType))]
        [EventFieldIsUsedInHttpApi]
        public new int EventType;

        [EventFieldSaveableOrScenariesUsable(3, false, true)]
        [EventFieldLocalizedName("Plugins.Cameras.Analysts.Events.ObjectType")]
        [EventEnumDescriptionForIntField(typeof(TrackingObjectType))]
        [EventFieldIsUsedInHttpApi]
        public int ObjectType;

        [EventFieldSaveableOrScenariesUsable(4, false, true)]
        [EventFieldLocalizedName("Plugins.Cameras.Analysts.Events.ObjectSubType")]
        [EventEnumDescriptionForIntField(typeof(TrackingObjectSubType))]
        [EventFieldIsUsedInHttpApi]
        public int ObjectSubType;

        [EventFieldSaveableOrScenariesUsable(5, false, true)]
        [EventFieldLocalizedName("Plugins.Cameras.Analysts.Events.SourceName")]
        [EventFieldIsUsedInHttpApi]
        public string SourceName;

        // Set by the constructor but not used in GetDescription and carries no event field
        // attributes.
        public int ObjectId;

        public override Gardalor.Common.TextCollection GetDescription(IToStringConverter converter)
        {
            var cameraAnalystNameText = StringTransformerProvider.Transform("Plugins.Cameras.Analysts.Events.CameraBuiltInAnalyst");
            var objectTypeText = StringTransformerProvider.Transform("Plugins.Cameras.Analysts.Events.ObjectType");
            var objectSubTypeText = StringTransformerProvider.Transform("Plugins.Cameras.Analysts.Events.ObjectSubType");
            var sourceNameText = StringTransformerProvider.Transform("Plugins.Cameras.Analysts.Events.TrackingSourceName");

            // Casting an int that matches no enum member does not throw; the text produced depends
            // on GetLocalizedDescription.
            string localizedEventType = ((TrackingEventType)EventType).GetLocalizedDescription();
            string localizedObjectType = ((TrackingObjectType)ObjectType).GetLocalizedDescription();
            string localizedObjectSubType = ((TrackingObjectSubType)ObjectSubType).GetLocalizedDescription();

            string objectSubTypeText2;
            // Subtype 0 drops the whole "label: value. " segment. Any other value carries its own
            // trailing period and space, so the source part follows directly.
            if (this.ObjectSubType == 0)
                objectSubTypeText2 = string.Empty;
            else
                objectSubTypeText2 = $"{objectSubTypeText}: {localizedObjectSubType}. ";

            // For example, with subtype 0 the result is "<analyst>. <event>. <type label>: <type>.
            // <source label>: cam1".
            return new Gardalor.Common.TextCollection(
                $"{cameraAnalystNameText}. {localizedEventType}. {objectTypeText}: {localizedObjectType}. {objectSubTypeText2}{sourceNameText}: {SourceName}");
        }

    }
}
