/*
 * Holds one motion object's bounding rectangle, index, identifier and frame time. If the
 * constructor receives the default Guid, it substitutes a fresh one, so a constructed instance
 * never has an empty id. Clone passes the existing id through, which keeps the copy's identity the
 * same.
 */
using System;
using System.Runtime.Serialization;
using System.Windows;
using SerializationMarkers;

namespace Gardalor.Analysis
{
    [Serializable]
    [ArchiveMarker]
    public class ObjectDescription : IMotionObjectDescription
    {
        public ObjectDescription(Rect objectRect, MotionObjectIndex index, DateTime frameTimeUtc, Guid id = new Guid())
        {
            _objectRect = objectRect;
            _index = index;
            _id = id == default(Guid) ? Guid.NewGuid() : id;
            _frameTimeUtc = frameTimeUtc;
        }

        public Rect ObjectRect => _objectRect;

        public MotionObjectIndex Index => _index;

        public Guid Id => _id;

        public DateTime FrameTimeUtc => _frameTimeUtc;

        public IMotionObjectDescription Clone()
        {
            return new ObjectDescription(ObjectRect, Index, FrameTimeUtc, Id);
        }

        Rect _objectRect;
        MotionObjectIndex _index;
        /// <summary>
        /// OptionalField allows data without an id to deserialize, and in that case the field is
        /// left as the empty Guid, because the constructor does not run.
        /// </summary>
        [OptionalField] Guid _id;
        /// <summary>
        /// Not serialized, so after binary deserialization the frame time reads as
        /// default(DateTime).
        /// </summary>
        [NonSerialized] readonly DateTime _frameTimeUtc;
    }
}
