using System;
using System.Runtime.Serialization;
using Gardalor.Analysis.VideoAnalysts;
using Gardalor.Common;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.Analysis.TrackerNS
{
    /// <summary>
    /// One step of a tracked object's trajectory: the object's box at this node and at the next one,
    /// in library units (0..65000 of the frame side); the *Iface values give the box centre and size
    /// as fractions of the frame.
    /// </summary>
    [Serializable]
    [System.Runtime.InteropServices.Guid("2A0656D4-F1D5-5106-A104-75EC8CA402F1")]
    [SerializationMarker]
    public class TrackElementEvent : RawEvent
    {
        public Guid ID;
        public Guid TrajectoryId;
        public long FirstTime;
        public ushort XLib;
        public ushort YLib;
        public ushort WLib;
        public ushort HLib;
        public ushort XNextLib;
        public ushort YNextLib;
        public ushort WNextLib;
        public ushort HNextLib;

        public double XIface => XLib / 65000.0;
        public double YIface => YLib / 65000.0;
        public double WIface => WLib / 65000.0;
        public double HIface => HLib / 65000.0;
    }

    /// <summary>A trajectory step with the object's detection class and its search index data.</summary>
    [Serializable]
    [System.Runtime.InteropServices.Guid("36415614-A925-5AA9-9A7A-2A7CC8CB0550")]
    [SerializationMarker]
    public class TrackElementExEvent : TrackElementEvent
    {
        public DetectionClasses DetectionClass;
        public int DetectionSubClass;

        [OptionalField]
        public byte[] IndexData;
    }
}
