using System;
using System.Runtime.Serialization;

namespace Gardalor.RealTimeFrameProviding
{
    /// <summary>
    /// What the interactive search (004, 039) keeps of a moving object besides its box and index data:
    /// the track it belongs to, its class and subclass, and its appearance embedding.
    /// </summary>
    public partial class MotionObjectEvent
    {
        [OptionalField]
        public Guid Trackid;

        [OptionalField]
        public byte[] ExtData;

        [OptionalField]
        public int ObjType = -1;

        [OptionalField]
        public int ObjSubType;

        [OptionalField]
        public float[] Embedding;

        public MotionObjectEvent()
        {
        }

        public MotionObjectEvent(DateTime eventTime, string comment, Guid id, Guid trackId, double l, double t, double r, double b,
            byte[] data, byte[] extData, int objType, int objSubType, float[] embedding)
        {
            EventTime = eventTime;
            Comment = comment;
            Id = id;
            Trackid = trackId;
            L = l;
            T = t;
            R = r;
            B = b;
            Data = data;
            ExtData = extData;
            ObjType = objType;
            ObjSubType = objSubType;
            Embedding = embedding;
        }
    }
}
