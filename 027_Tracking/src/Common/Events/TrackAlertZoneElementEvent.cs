/*
 * Raw event tying an alert zone's Guid to that zone's TrackingAlertZone settings, which are kept
 * as a serialized byte array rather than as an object.
 */
using System;
using System.IO;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Util;

namespace Tracking.Common.Events
{
    [Serializable]
    [EventSource("86C4DA90-11F3-4EF6-9420-8EAEB1D565A0")]
    [Guid("2DCFE220-78A3-404B-8AA5-493533F64932")]
    [DistributeEventOnArchiveServer(true, false)]
    [EventSaveable(EventSaveMode.OneToDb, "TrackingZone", EventGenerationFrequency.OneTimeForPeriod)]
    [IsZkAttribute]
    public class TrackAlertZoneElementEvent : RawEvent
    {
        [EventFieldSaveableOrScenariesUsable(0, true)]
        public Guid AlertZoneID;

        [EventFieldSaveableOrScenariesUsable(1, false)]
        private byte[] serializedSettings;
        /// <summary>
        /// Each get deserializes a new TrackingAlertZone from the bytes, so changes to the returned
        /// object are lost unless it is assigned back; reading before any set throws, because
        /// MemoryStream rejects a null buffer.
        /// </summary>
        public TrackingAlertZone Settings
        {
            get
            {
                using (var stream = new MemoryStream(serializedSettings))
                {
                    TrackingAlertZone settings = SerializationHelper.Deserialize<TrackingAlertZone>(stream);
                    return settings;
                }
            }

            // Serializes the value through SerializationHelper into a fresh stream and replaces
            // the stored bytes with the stream's full contents.
            set
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    SerializationHelper.Serialize(stream, value);

                    stream.Position = 0;
                    serializedSettings = stream.ToArray();
                }
            }
        }


    }


}
