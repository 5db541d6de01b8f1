// Written for 039: a segment of a finished track, node to node, in 0..65000 of the frame. The
// same event as 014's Gardalor.Analysis.TrackerNS.TrackElementEvent (same type id); 039 does not reference 014.
using System;
using Gardalor.Common;
using Gardalor.RealTimeFrameProviding;

namespace InteractiveSearchHost
{
    [Serializable]
    [System.Runtime.InteropServices.Guid("2A0656D4-F1D5-5106-A104-75EC8CA402F1")]
    [SerializationMarker]
    public class TrackElementEvent : RawEvent
    {
        public Guid ID;
        public long FirstTime;
        public ushort XLib;
        public ushort YLib;
        public ushort WLib;
        public ushort HLib;
        public ushort XNextLib;
        public ushort YNextLib;
        public ushort WNextLib;
        public ushort HNextLib;
    }
}
