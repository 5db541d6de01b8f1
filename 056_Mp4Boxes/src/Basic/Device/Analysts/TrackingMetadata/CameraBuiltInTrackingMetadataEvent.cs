/*
 * Event that holds one tracked object's metadata: its id, object type and subtype, centre of
 * gravity and normalized area points. All of these are get-only properties set in the constructor.
 * Unlike the alarm events, it keeps the enums as enums, has no field attributes and no description
 * override, and is marked as not used in scenarios.
 */
using System;
using Basic.Device;
using Gardalor.RealTimeFrameProviding;
using Basic.Device.Analysts.AreaMonitoring;
using EventInfrastructure;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Basic.Device.Analysts.TrackingMetadata
{
    [Serializable]
    [EventNotUseInScenarios]
    [Guid("F14BCE88-A90A-4639-A386-2219A5D450DE")]
    [EventRegistration]
    public class CameraBuiltInTrackingMetadataEvent : RawEvent
    {
        public CameraBuiltInTrackingMetadataEvent(
            int objectId,
            TrackingObjectType objectType,
            TrackingObjectSubType objectSubType,

            PointF centerOfGravity,
            List<PointF> areaNormalizedPoints)
        {
            ObjectId = objectId;
            ObjectType = objectType;
            ObjectSubType = objectSubType;

            CenterOfGravity = centerOfGravity;
            // The caller's list is stored by reference, so later changes to that list show through
            // this property.
            AreaNormalizedPoints = areaNormalizedPoints;
        }

        public int ObjectId { get; }
        public TrackingObjectType ObjectType { get; }
        public TrackingObjectSubType ObjectSubType { get; }
        public PointF CenterOfGravity { get; }
        public List<PointF> AreaNormalizedPoints { get; }
    }
}
