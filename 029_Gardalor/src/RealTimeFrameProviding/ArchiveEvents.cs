using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Gardalor.Common;

namespace Gardalor.RealTimeFrameProviding
{
    /// <summary>
    /// The archive's write speed, in MB/s, as the archive publishes it now and then.
    /// </summary>
    [Serializable]
    [System.Runtime.InteropServices.Guid("113ADAE4-8FB4-5120-BA81-D842211BF1D7")]
    [SerializationMarker]
    public class ArchiveWriteSpeedEvent : RawEvent
    {
        [EventFieldSaveableOrScenariesUsable(0, false)]
        public double WriteSpeed;

        public ArchiveWriteSpeedEvent(double writeSpeed)
        {
            WriteSpeed = writeSpeed;
        }
    }

    /// <summary>
    /// Drives the archive cannot use as configured (the same drive named twice), by name.
    /// </summary>
    [Serializable]
    [System.Runtime.InteropServices.Guid("95DA4BA7-C3FD-54FB-88F0-682553651325")]
    [SerializationMarker]
    public class DetectedProblemsWithFunctioningHddsEvent : RawEvent
    {
        public List<string> DriveNames;

        public DetectedProblemsWithFunctioningHddsEvent(List<string> driveNames)
        {
            DriveNames = driveNames;
            Comment = string.Join(", ", driveNames);
        }
    }

    /// <summary>
    /// A row of the unified event log: any event, by its time, channel, category, initiator and type.
    /// </summary>
    [Serializable]
    [System.Runtime.InteropServices.Guid("2A8C7515-6A80-51BB-8D04-868BBE770CB1")]
    [SerializationMarker]
    public class UnifiedLogEvent : RawEvent
    {
    }

    /// <summary>
    /// A moving object seen in a frame: its id, its edges as fractions (0..1) of the frame and its
    /// picture data.
    /// </summary>
    [Serializable]
    [System.Runtime.InteropServices.Guid("17E19249-B85B-5EB7-B596-49E78422225C")]
    [SerializationMarker]
    public partial class MotionObjectEvent : RawEvent
    {
        [EventFieldSaveableOrScenariesUsable(0, false)]
        public Guid Id;

        [EventFieldSaveableOrScenariesUsable(1, false)]
        public double L;

        [EventFieldSaveableOrScenariesUsable(2, false)]
        public double T;

        [EventFieldSaveableOrScenariesUsable(3, false)]
        public double R;

        [EventFieldSaveableOrScenariesUsable(4, false)]
        public double B;

        [OptionalField]
        public byte[] Data;
    }

    /// <summary>
    /// Where a frame of the old (first format) archive lies: file id and position in the file.
    /// </summary>
    [Serializable]
    [System.Runtime.InteropServices.Guid("173DBE16-05EA-55CB-8160-C8C74599BDB1")]
    [SerializationMarker]
    public class OldArchiveLinksEvent : RawEvent
    {
        [EventFieldSaveableOrScenariesUsable(0, false)]
        public Guid FileId;

        [EventFieldSaveableOrScenariesUsable(1, false)]
        public long FilePos;
    }

    /// <summary>
    /// A recorded fragment of the old archive: its id, start (time, file, position) and end.
    /// </summary>
    [Serializable]
    [System.Runtime.InteropServices.Guid("D25B2C25-9B5B-5992-9DFB-121722103CD5")]
    [SerializationMarker]
    public class OldArchiveFragmentsEvent : RawEvent
    {
        [EventFieldSaveableOrScenariesUsable(0, false)]
        public Guid Id;

        [EventFieldSaveableOrScenariesUsable(1, false)]
        public Guid FileId;

        [EventFieldSaveableOrScenariesUsable(2, false)]
        public long FilePos;

        [EventFieldSaveableOrScenariesUsable(3, false)]
        public DateTime Endtimestmp;

        [EventFieldSaveableOrScenariesUsable(4, false)]
        public Guid Endfileid;

        [EventFieldSaveableOrScenariesUsable(5, false)]
        public long Endfilepos;
    }
}
